/// <summary>
/// An assay object.
/// </summary>
public class Assay
{
	public Assay()
	{
	}

    /// <summary>
    /// Filled from the first field of each record pair by CSV.ParseString; stays zero until then.
    /// </summary>
    private int id;
    /// <summary>
    /// Gets or sets the assay's ID.
    /// </summary>
    public int ID
    {
        set { id = value; }
        get { return id; }
    }

    private string name;
    /// <summary>
    /// Gets or sets the assay's name.
    /// </summary>
    public string Name
    {
        set { name = value; }
        get { return name; }
    }
}
