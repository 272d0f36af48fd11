using UnityEngine;
using UnityEngine.UI;

/**
 * Various Helper functions for the SDK
 */
public class Util2 : ScriptableObject {

	/**
	 * Generate Url for the friends profile picture
	 * @param facebookID Friend Id
	 * @param width Optional profile picture width
	 * @param height Optional profile picture height
	 * @param type Optional profile picture type (square)
	 * @return Url of the Friends Picture
	 */
	public static string GetPictureURL(string facebookID, int? width=null, int? height=null, string type=null)
	{
		// Builds a relative picture path; for id "42" with width 50 and height 50 the result is
		// "/42/picture?g&width=50&height=50".
		string url = string.Format ("/{0}/picture", facebookID);

		string query =  width != null ? "&width=" + width.ToString() : string.Empty;	
		query +=    height != null ? "&height=" + height.ToString() : string.Empty;
		query +=    type != null ? "&type=" + type : string.Empty;
		if (query != string.Empty) 
		{
			url += "?g" + query;
		}
		return(url);
	}
	public string GetFBPictureURL(string facebookID, int? width=null, int? height=null, string type=null)
	{
		string url = string.Format ("/{0}/picture", facebookID);

		string query =  width != null ? "&width=" + width.ToString() : string.Empty;	
		query +=    height != null ? "&height=" + height.ToString() : string.Empty;
		query +=    type != null ? "&type=" + type : string.Empty;
		// This is always appended, so the query is never empty and "?g" is always added.
		query +=    "&redirect=false";
		if (query != string.Empty) 
		{
			url += "?g" + query;
		}
		return(url);
	}
}
