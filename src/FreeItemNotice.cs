using System.Collections.Generic;
using Electrotank.Electroserver5.Api;


/// <summary>
/// Notice of an item granted for free
/// </summary>
public class FreeItemNotice
{

	private Reason m_reason;
	private string m_itemTypeGukey;
	private string m_targetItemGukey;

	public FreeItemNotice(Reason p_reason, string p_itemTypeGukey, string p_targetItemGukey)
	{
		this.m_reason = p_reason;
		this.m_itemTypeGukey = p_itemTypeGukey;
		this.m_targetItemGukey = p_targetItemGukey;
	}

	/// <summary>
	/// Byte "r" is cast to Reason without a check, so an unknown value gives an unnamed enum value.
	/// Key "t" is optional and defaults to null.
	/// </summary>
	private FreeItemNotice(EsObject p_data)
	{
		this.m_reason = (Reason) p_data.getByte("r");
		this.m_itemTypeGukey = p_data.getString("i");
		this.m_targetItemGukey = p_data.getString("t", null);
	}

	public Reason FreeItemReason
	{
		get
		{
			return this.m_reason;
		}
	}

	public string ItemTypeGukey
	{
		get
		{
			return this.m_itemTypeGukey;
		}
	}
	 
	public string TargetItemGukey
	{
		get
		{
			return this.m_targetItemGukey;
		}
	}
 
    public override string ToString()
    {
        return string.Format("[FreeItemNotice: FreeItemReason={0}, ItemTypeGukey={1}, TargetItemGukey={2}]", FreeItemReason, 
                    ItemTypeGukey, TargetItemGukey);
	}

    /// <summary>
    /// Parses the list.
    /// </summary>
    /// <returns>The list.</returns>
    /// <param name="p_items">P items.</param>
    public static List<FreeItemNotice> ParseList(EsObject[] p_items)
    {
        // Returns null, not an empty list, for a null or empty array, so callers must check for
        // null.
        if (p_items == null || p_items.Length <= 0)
		{
			return null;
		}
		List<FreeItemNotice> result = new List<FreeItemNotice>();
		foreach (EsObject eo in p_items)
		{
			result.Add(new FreeItemNotice(eo));
		}
		return result;
	}

 
	 

	/// <summary>
	/// Byte values are sent by the server; keep them unchanged.
	/// </summary>
	public enum Reason : byte
	{
		//level up
		LEVEL_UP = (byte)1,
		//overall count of mastered weapons
		MASTERED_OVERALL_COUNT = (byte)2,
		//mastered weapon category count
		MASTERED_CATEGORY = (byte)3,
		//mastered weapon count
		MASTERED_ITEM = (byte)4,
		//beta item hunter
		BETA_ITEM = (byte)5,
		//item purchased
		ITEM_PURCHASED = (byte)255
	}
	 
}
