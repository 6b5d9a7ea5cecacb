/*
 * Drives a pickup. While the magnet flag is set, a pickup within 8 units of a point offset (1, 2,
 * 0) from the character steps toward it at 20 units per second on each axis. An axis snaps once it
 * is within 0.5. On trigger contact it spawns PSPrefab and reports to gameLogic by ItemType, then
 * destroys its parent object. Both paths do nothing while gameLogic is unset.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class PickupCtrl : MonoBehaviour {

	public	GameLogic 		gameLogic;
	
	public	GameObject		PSPrefab;
	public	int				ItemType;
	public	int				BoxType;
	
	private float snapDistance =0.5f;
	private Vector3 newPos =new Vector3(0,0,0);

	// Update is called once per frame
	public virtual void Update () {
	
		//吸铁石的逻辑
		if (gameLogic != null && PlatformerController.haveUseMagentFlag) {
			float step =Time.deltaTime * 20;
			Vector3 toPos =gameLogic.character.transform.position + new Vector3(1,2,0);
			float distance =Vector3.Distance(toPos,transform.position);
			if(distance <=8 ){
			  // Movement stops once within 0.5 of the target.
			  if( distance >=0.5f){
					float dx =toPos.x -transform.position.x;
					float dy =toPos.y -transform.position.y;
					float dz =toPos.z -transform.position.z;
					if(Mathf.Abs(dx) <snapDistance){
						newPos.x =toPos.x;
					}else{
						newPos.x= transform.position.x + step*((dx >0) ? 1 :-1);
					}
					if(Mathf.Abs(dy) <snapDistance){
						newPos.y =toPos.y;
					}else{
						newPos.y =transform.position.y + step*((dy >0) ? 1 :-1);
					}
					if(Mathf.Abs(dz) <snapDistance){
						newPos.z =toPos.z;
					}else{
						newPos.z =transform.position.z + step*((dz >0) ? 1 :-1);
					}
					transform.position =newPos;
				}
		   	}
		}
	}
	
	public virtual void OnTriggerEnter (Collider other)  {
		// Any collider triggers the pickup; other is never checked.
		if (gameLogic != null) {
			Instantiate(PSPrefab, transform.position, Quaternion.identity);
			switch(ItemType){
				//金币
				case 1:
					gameLogic.UpdateStarNum(1);
					break;
				//星星
				case 2:
					gameLogic.UpdateStarNum(10);
					gameLogic.PopupItem(8);
					break;
				//道具箱
				case 3:
					// Out-of-range box types are rewritten to 1 in the field itself.
					if(BoxType <=0 || BoxType >7) BoxType =1;
					gameLogic.BoxPickup(BoxType);
					break;
				default:
					break;
			}
			Destroy(transform.parent.gameObject); 	
		}
	}

}
