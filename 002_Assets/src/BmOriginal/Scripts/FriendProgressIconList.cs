/*
 * Holds the icons grouped under one stage or course key; the list starts empty.
 */
using System.Collections.Generic;

public class FriendProgressIconList
{
	public List<FriendProgressIcon> List { get; set; }
	
	public FriendProgressIconList()
	{
		List = new List<FriendProgressIcon>(0);
	}
}
