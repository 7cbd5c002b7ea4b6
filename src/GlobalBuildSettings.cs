/*
 * Holds a build type and a list of named string variables, with constants supplying the standard
 * variable names used as keys. Variables_Set updates the first entry with a matching name or
 * appends a new one. Variables_Get scans the whole list and returns the value of the last match,
 * or null when none exists. bundleID is a read-only shortcut to the BUNDLE ID variable.
 */
using System.Collections.Generic;

[System.Serializable]
public class GlobalBuildSettings
{
	#region Constants
	public const string	BUILDVARIABLE_PRODUCTNAME		= "PRODUCT NAME";
	public const string	BUILDVARIABLE_BUNDLEID			= "BUNDLE ID";
	public const string	BUILDVARIABLE_BUILDNUMBER		= "BUILD NUMBER";
	public const string	BUILDVARIABLE_BUILDINT			= "BUILD INT";
	public const string	BUILDVARIABLE_BUILDNUMBER_SLOTS	= "BUILD NUMBER SLOTS";
	public const string	BUILDVARIABLE_BUILDSHA			= "BUILD SHA";
	public const string	BUILDVARIABLE_PLATFORMTAG		= "PLATFORM TAG";
	#endregion
	
	#region Variables
	/// <summary>
	/// Type is the nested enum declared below.
	/// </summary>
	public Type								type;
	public List<GlobalBuildVariable>		variables;
	#endregion
	
	#region New Variables
	public string bundleID
	{
		get { return Variables_Get(BUILDVARIABLE_BUNDLEID); }
	}
	#endregion
	
	#region Functionality
	/// <summary>
	/// Sets or Adds a new variable if it doesn't exist
	/// </summary>
	public void Variables_Set (string pName, string pValue)
	{
		int i;
		
		for (i = 0; i < variables.Count; i++)
		{
			// Names compare exactly and case-sensitively, and the method returns after the first
			// match, so a new entry is appended only when no name matches.
			if (variables[i].name == pName)
			{
				variables[i].value = pValue;
				
				return;
			}
		}
		
		variables.Add(new GlobalBuildVariable(pName, pValue));
	}
	
	public string Variables_Get (string pName)
	{
		int i;
		string rValue = null;
		
		for (i = 0; i < variables.Count; i++)
		{
			if (variables[i].name == pName)
			{
				// There is no break, so if names repeat, the last entry's value wins.
				rValue = variables[i].value;
			}
		}
		
		return rValue;
	}
	#endregion
	
	#region Enums
	public enum Type
	{
		Development, //0
		/// <summary>
		/// Release is set explicitly to 2, so value 1 is unused and Publish becomes 3.
		/// </summary>
		Release = 2,
		Publish
	};
	#endregion
}

[System.Serializable]
public class GlobalBuildVariable
{
	#region Variables
	public string name;
	public string value;
	#endregion
	
	#region Constructors
	public GlobalBuildVariable (string pName, string pObject)
	{
		name = pName;
		value = pObject;
	}
	#endregion
}
