using System;

/// <summary>
/// Scheduled items for cloning late game.
/// </summary>
public class BuyQueueItem
{ // BuyQueueItem
    /// <summary>
    /// Backing field for NumberScheduled; the property setter clamps to [0, 50], so use the
    /// property rather than this field.
    /// </summary>
    private int numberScheduled = 0;
    /// <summary>
    /// Keeps track of how many were built last time. Useful to know that a clone has completed.
    /// </summary>
    public int NumberBuilt = 0;
    /// <summary>
    /// Which ForegroundObjectType to build.
    /// </summary>
    public ForegroundObjectType TypeToBuild;
    /// <summary>
    /// Simulation object that this queue belongs to.
    /// </summary>
    public ForegroundObject Parent;

    /// <summary>
    /// Constructor (not using a template).
    /// </summary>
    public BuyQueueItem(ForegroundObject Parent, int NumberScheduled, int NumberBuilt, ForegroundObjectType TypeToBuild)
    {
        this.Parent = Parent;
        // Routed through the property so a loaded or passed-in count outside [0, 50] is clamped,
        // e.g. 75 becomes 50.
        this.NumberScheduled = NumberScheduled;
        this.NumberBuilt = NumberBuilt;
        this.TypeToBuild = TypeToBuild;
    }

    /// <summary>
    /// Template-specific count of how many of a particular build order to build.
    /// </summary>
    public int TemplateIndex = -1;
    /// <summary>
    /// Constructor that uses a template.
    /// </summary>
    public BuyQueueItem(ForegroundObject Parent, int NumberScheduled, int NumberBuilt, ForegroundObjectType TypeToBuild,
        int TemplateIndex)
    { // ctor (2)
        this.NumberScheduled = NumberScheduled;
        this.NumberBuilt = NumberBuilt;
        this.TypeToBuild = TypeToBuild;
        this.Parent = Parent;
        this.TemplateIndex = TemplateIndex;
    } // ctor (2)

    /// <summary>
    /// Number schedued to clone, bounded [0, 50].
    /// </summary>
    public int NumberScheduled {
        get {
            return this.numberScheduled;
        }
        set {
            if(value < 0)
                value = 0;
            if(value > 50)
                value = 50;
            this.numberScheduled = value;
        }
    }

    /// <summary>
    /// For storing purposes as a save game.
    /// </summary>
    public string GetCommaString()
    { // GetCommaString
        // Field order is type, scheduled, built, template index; ReadCommaString reads them back
        // by position, so the two must change together.
        return ((int)this.TypeToBuild).ToString() + "," + 
            this.NumberScheduled.ToString() + "," + 
            this.NumberBuilt.ToString() + "," + 
            this.TemplateIndex.ToString();
    } // GetCommaString

    /// <summary>
    /// Factory function for reading a row of comma-delimited data from save games.
    /// </summary>
    public static BuyQueueItem ReadCommaString(ForegroundObject Parent, string CommaString)
    { // ReadCommaString
        // An empty row yields null, so callers must skip null items when loading a queue.
        if(CommaString == string.Empty)
            return null;
        string[] chunks = CommaString.Split(',');
        // The first three fields are required; a row with fewer, or a non-numeric field, throws
        // from indexing or Convert.ToInt32.
        ForegroundObjectType type = (ForegroundObjectType)Convert.ToInt32(chunks[0]);
        int numberScheduled = Convert.ToInt32(chunks[1]);
        int numberBuilt = Convert.ToInt32(chunks[2]);
        // Rows with only three fields load with template index -1, the same default the
        // non-template constructor leaves.
        int templateIndex = -1;
        if(chunks.Length > 3)
            templateIndex = Convert.ToInt32(chunks[3]);
        return new BuyQueueItem(Parent, numberScheduled, numberBuilt, type, templateIndex);
    } // ReadCommaString
        

} // BuyQueueItem
