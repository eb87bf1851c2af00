using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Producers add work under a writer lock, and the consumer runs and clears it all at once under
/// the same lock.
/// </summary>
public class ProducerConsumerQueue
{
  private ReaderWriterLock tasksGeneralLock = new System.Threading.ReaderWriterLock();
  private ReaderWriterLock tasksCommandsLock = new System.Threading.ReaderWriterLock();
  private List<GeneralParameterlessQueueItem> tasksGeneral_Internal = new List<GeneralParameterlessQueueItem>();
  private List<RequestAICommandsQueueItem> tasksCommands_Internal = new List<RequestAICommandsQueueItem>();
  public ProducerConsumerQueue()
  {
  }

  //if you change these, change release to match

  private List<GeneralParameterlessQueueItem> AcquireTasksGeneral(
    bool IsForWrite,
    int MillisecondsTimeout)
  {
    if (IsForWrite)
    {
      this.tasksGeneralLock.AcquireWriterLock(MillisecondsTimeout);
    }
    else
    {
      this.tasksGeneralLock.AcquireReaderLock(MillisecondsTimeout);
    }
    return this.tasksGeneral_Internal;
  }
  private List<RequestAICommandsQueueItem> AcquireTasksCommands(
    bool IsForWrite,
    int MillisecondsTimeout)
  {
    if (IsForWrite)
    {
      this.tasksCommandsLock.AcquireWriterLock(MillisecondsTimeout);
    }
    else
    {
      this.tasksCommandsLock.AcquireReaderLock(MillisecondsTimeout);
    }
    return this.tasksCommands_Internal;
  }

  private void ReleaseTasksGeneral(bool IsForWrite)
  {
    if (IsForWrite)
    {
      this.tasksGeneralLock.ReleaseWriterLock();
    }
    else
    {
      this.tasksGeneralLock.ReleaseReaderLock();
    }
  }

  private void ReleaseTasksCommands(bool IsForWrite)
  {
    if (IsForWrite)
    {
      this.tasksCommandsLock.ReleaseWriterLock();
    }
    else
    {
      this.tasksCommandsLock.ReleaseReaderLock();
    }
  }

  public void EnqueueGeneralTask(GeneralParameterlessQueueItem Task)
  {
    List<GeneralParameterlessQueueItem> LockedTasks = null;
    try
    {
      // A one-millisecond timeout makes AcquireWriterLock throw when the lock is busy; the task is
      // then lost and the caller is not told.
      LockedTasks = this.AcquireTasksGeneral(true, 1/*try once for one millisecond*/ );
    }
    catch
    {
      // drop the task
    }

    if (LockedTasks != null)
    {
      LockedTasks.Add(Task);
      ReleaseTasksGeneral(true);
    }
  }
  public void EnqueueCommandsTask(RequestAICommandsQueueItem Task)
  {
    List<RequestAICommandsQueueItem> LockedTasks = null;
    try
    {
      LockedTasks = this.AcquireTasksCommands(true, 1/*try once for one millisecond*/ );
    }
    catch
    {
      // drop the task
    }

    if (LockedTasks != null)
    {
      LockedTasks.Add(Task);
      ReleaseTasksCommands(true);
    }
  }

  public void DoGeneralTasks()
  {
    List<GeneralParameterlessQueueItem> LockedTasksList = null;
    try
    {
      // If the lock is busy, this pass is skipped and the queued tasks stay for the next call.
      LockedTasksList = this.AcquireTasksGeneral(true, 1/*try once for one millisecond*/ );
    }
    catch
    {
      // no task grouping this pass
    }

    if (LockedTasksList != null)
    {
      try
      {
      for (int i = 0; i < LockedTasksList.Count; i++)
      {
        GeneralParameterlessQueueItem CurrentTask = LockedTasksList[i];
        // The writer lock is held while tasks run, so a task that enqueues into this same list
        // runs on the same thread, reacquires the lock, and gets added and then run in this loop;
        // an exception here still reaches Clear and the release.
        CurrentTask.Execute();
      }
      }
      finally
      {
      // Clear comes after the run, so every task runs exactly once per successful pass.
      LockedTasksList.Clear();
      ReleaseTasksGeneral(true);
      }
    }
  }

  public void DoCommandTasks()
  {
    List<RequestAICommandsQueueItem> LockedTasksList = null;
    try
    {
      LockedTasksList = this.AcquireTasksCommands(true, 1/*try once for one millisecond*/ );
    }
    catch
    {
      // no task grouping this pass
    }

    if (LockedTasksList != null)
    {
      try
      {
      for (int i = 0; i < LockedTasksList.Count; i++)
      {
        RequestAICommandsQueueItem CurrentTask = LockedTasksList[i];
        CurrentTask.Execute();
      }
      }
      finally
      {
      LockedTasksList.Clear();
      ReleaseTasksCommands(true);
      }
    }
  }
}

public struct GeneralParameterlessQueueItem
{
  public GeneralParameterlessQueueItemMethod Method;

  public static GeneralParameterlessQueueItem Create(GeneralParameterlessQueueItemMethod Method)
  {
    GeneralParameterlessQueueItem Result;
    Result.Method = Method;
    return Result;
  }

  public void Execute()
  {
    // A default-built item holds no method and does nothing.
    if (this.Method != null)
    {
      this.Method();
    }
  }
}

public struct RequestAICommandsQueueItem
{
  public GameCommand[] Args;

  public static RequestAICommandsQueueItem Create(
    GameCommand[] Args)
  {
    RequestAICommandsQueueItem Result;
    Result.Args = Args;

    return Result;
  }

  public void Execute()
  {
    if (this.Args != null)
    {
      for (int i = 0; i < this.Args.Length; i++)
      {
        // The commands are forwarded in array order, one request per element.
        Game.Instance.RequestGameCommand(this.Args[i]);
      }
    }
  }
}
