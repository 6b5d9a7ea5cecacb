/*
 * A serializable record holding only one platform item's PlatformItemType.
 */
using System;
using UnityEngine;

[Serializable]
public class PlatformItemInfo {
	public PlatformItemType type;
}
