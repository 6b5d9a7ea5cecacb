/*
 * Character states: the AutoRun family spans 16 to 19, and FallCliff, SaveLife, NoControl and Win
 * are 32, 64, 128 and 512.
 */
using UnityEngine;

[System.Serializable]
public enum CharacterStatus
{
	Normal			      = 0,
	Pause			        = 1,
	LastStatus			  = 2,
	
	AutoRun           = (1 << 4),
	AutoRunNoJump     = (1 << 4) + 1,
	AutoRunNoFallBoost  = (1<< 4) + 2,
	ChangeBoxValue	 		= (1 << 4) + 3,

	FallCliff         = (1 << 5),
	
	SaveLife			    = (1 << 6),
	NoControl       = (1 << 7),
	
	Win               = (1 << 9)
}
