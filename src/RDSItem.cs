using UnityEngine;

/// <summary>
/// Loot entry that names an item by category and id.
/// </summary>
public class RDSItem : rds.RDSObject
{
   // Name should be used only for debugging
	public int id;
	public int category;
    public string Name = string.Empty;

    public RDSItem(string name)
    {
        Name = name;
    }

    // It's useful to use a RDSItem as a container of RDSValues.
    // In this case we don't need a name.
    public RDSItem(int id, int category)  
    {
        this.id = id;
		this.category = category;
    }

    ///<summary>
    /// Used only for debugging. Do not use it in a release version.
    ///</summary>
    public override string ToString()
    {
        return Name;
    }
}
