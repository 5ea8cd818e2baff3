/*
 * Serializable holder of one page address, kept in a private field that Unity serializes.
 */
using UnityEngine;

[System.Serializable]
public class WikiUrl{
	[SerializeField]
	private string m_url;
	
	public WikiUrl(string url){
		m_url = url;
	}
}
