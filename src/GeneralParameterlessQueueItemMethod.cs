/*
 * Delegate type for any method that takes no arguments and returns nothing.
 */
using UnityEngine;

public delegate void GeneralParameterlessQueueItemMethod();
