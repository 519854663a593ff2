/*
 * A first-in, first-out list of transaction strings that can be stored as user data, with
 * queue-style helpers over one shared list.
 */
using System.Collections.Generic;

public class ModuleTransaction : IUserData
{
	public List<string> transactionList = new List<string>();
	
	public void GenerateDefaultData()
	{
		this.transactionList = new List<string>();
		this.transactionList.Clear();
	}
	
	public string First
	{
		// Throws if the list is empty, so check IsEmpty first.
		get { return transactionList[0]; }
	}
	
	public void RemoveFirst()
	{
		transactionList.RemoveAt(0);
	}
	
	public void Remove(string transaction)
	{
		transactionList.Remove(transaction);
	}
	
	public bool IsEmpty()
	{
		return transactionList.Count == 0;
	}
	
	public void Add(string transaction)
	{
		transactionList.Add(transaction);
	}
	
	public void Merge(ModuleTransaction dataToMerge)
	{
		transactionList.AddRange(dataToMerge.ToList());
	}
	
	public void Clear()
	{
		transactionList.Clear();
	}
	
	/// <summary>
	/// Returns the live list, not a copy, so changes made through it affect this object.
	/// </summary>
	public List<string> ToList()
	{
		return transactionList;
	}
}
