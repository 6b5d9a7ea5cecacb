using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class PickupCtrl : MonoBehaviour {

	public	GameLogic 		gameLogic;
	
	public	GameObject		PSPrefab;
	public	int				ItemType;
	public	int				BoxType;
	
	private float floatValue =0.5f;
	private Vector3 postion =new Vector3(0,0,0);

	// Update is called once per frame
	public virtual void Update () {
	
		//吸铁石的逻辑
		if (gameLogic != null && PlatformerController.haveUseMagentFlag) {
			float myMoveNum =Time.deltaTime * 20;
			Vector3 toPos =gameLogic.character.transform.position + new Vector3(1,2,0);
			int floatPos =UnityBuiltins.parseInt(Vector3.Distance(toPos,transform.position));
			if(floatPos <=8 ){
			  if( floatPos >=0.5f){
					float xPos =toPos.x -transform.position.x;
					float yPos =toPos.y -transform.position.y;
					float zPos =toPos.z -transform.position.z;
					if(Mathf.Abs(xPos) <floatValue){
						postion.x =toPos.x;
					}else{
						postion.x= transform.position.x + myMoveNum*((xPos >0) ? 1 :-1);
					}
					if(Mathf.Abs(yPos) <floatValue){
						postion.y =toPos.y;
					}else{
						postion.y =transform.position.y + myMoveNum*((yPos >0) ? 1 :-1);
					}
					if(Mathf.Abs(zPos) <floatValue){
						postion.z =toPos.z;
					}else{
						postion.z =transform.position.z + myMoveNum*((zPos >0) ? 1 :-1);
					}
					transform.position =postion;
				}
		   	}
		}
	}
	
	public virtual void OnTriggerEnter (Collider other)  {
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
