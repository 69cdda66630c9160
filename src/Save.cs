/*
 * Reads and writes PlayerPrefs values so that a missing key is created with its default on first
 * read and found by later reads. Booleans are stored as the ints 1 and 0, and SetBool writes the
 * same encoding that ArrangeBool reads.
 */
using UnityEngine;

public class Save: MonoBehaviour
{

	public static bool ArrangeBool(string name, bool defValue=false)
	{
		bool val = false;
		if(PlayerPrefs.HasKey(name))
		{
			// Only a stored 1 reads as true; any other int, such as 2, reads as false.
			val = PlayerPrefs.GetInt(name)==1?true:false;
		}
		else
		{
			PlayerPrefs.SetInt(name,defValue?1:0);
			val = defValue;
		}
		return val;
	}

	public static int ArrangeInt(string name, int defValue=0)
	{
		int val = 0;
		if(PlayerPrefs.HasKey(name))
		{
			val = PlayerPrefs.GetInt(name);
		}
		else
		{
			PlayerPrefs.SetInt(name,defValue);
			val = defValue;
		}
		return val;
	}

	public static float ArrangeFloat(string name, float defValue=0)
	{
		float val = 0;
		if(PlayerPrefs.HasKey(name))
		{
			val = PlayerPrefs.GetFloat(name);
		}
		else
		{
			PlayerPrefs.SetFloat(name,defValue);
			val = defValue;
		}
		return val;
	}

	public static string ArrangeString(string name){
		string val = string.Empty;
		if(PlayerPrefs.HasKey(name))
		{
			val = PlayerPrefs.GetString(name);
		}
		else
		{
			PlayerPrefs.SetString(name, string.Empty);
		}
		return val;
	}

	public static void SetBool(string name, bool value){ 
		PlayerPrefs.SetInt (name, value ? 1 : 0);
	}
}
