/*
 * Builds WikiUrl addresses for internal wiki pages from a numeric page ID, optionally followed by
 * '#' and an in-page anchor.
 */
using UnityEngine;

[System.Serializable]
//For inner IT wiki pages
public class WikiUrlIT : WikiUrl{
	public WikiUrlIT(int pageID) : base("http://core.wiki.example:9090/pages/viewpage.action?pageId=" + pageID){}
	public WikiUrlIT(int pageID, string anchor) : base("http://core.wiki.example:9090/pages/viewpage.action?pageId=" + pageID + "#" + anchor){}
}
