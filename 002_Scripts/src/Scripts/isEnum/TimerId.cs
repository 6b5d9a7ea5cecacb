/*
 * Identifiers handed to Timer.AddTimer and back to OnTimer handlers, numbered from 0 in
 * declaration order; DialogCtrl waits on KScreenTransitionDelay before loading a scene.
 */
using UnityEngine;

[System.Serializable]
public enum TimerId
{
	KScreenTransitionDelay			= 0,
	KSubScreenTransitionDelay		,
	KScreenTransitionVideoDelay		,
	KSwitchBackground				,
	
	KMatchInfoReadyCountDown		,
	KMatchComplete					,
	KMatchCompleteVideo				,
	KMatchCompleteAudio				,
	KMatchCompleteScoreAnim			,
	KMatchCompleteGameCenter		,
	KFallCliffDeath					,
	KAutoRunNoFallBoost				,
	KAutoRunNoFallBoostRestoreJump	,
	KHelpControlDelay				,
	KLazyLoadDelay					,
	KChangeBoxValue					,
	KAdvertisementDelay				
}
