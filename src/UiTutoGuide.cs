/*
 * Forwards a tutorial touch to the button named targetButtonName. After 0.1 s it finds that
 * object, redirecting names that start with A01_ to their SprStageButton child, sends it OnClick
 * and closes the tutorial panel. The panel stays open if the name is empty, no object is found or
 * the target has no UIButton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;




public class UiTutoGuide : MonoBehaviour 
{
	public PanelTutorial tutoPanel;
	public string targetButtonName;
	
	
	
	public void OnTouchGuide() 
	{
		ClickButton();	
	}
	
	
	#region Private
	
	private void ClickButton()
	{
		StartCoroutine( ClickButton_Internal() );
	}
	IEnumerator ClickButton_Internal()
	{
		yield return new WaitForSeconds(0.1f);
		
		if( string.IsNullOrEmpty(targetButtonName) )
			yield break;

		GameObject btn = GameObject.Find(targetButtonName);
		if( btn == null )
			yield break;
		
		if( targetButtonName.StartsWith("A01_") )
		{
			Transform btnArea = btn.transform.Find("SprStageButton");
			btn = btnArea.gameObject;
		}
		
		if( btn == null || btn.GetComponent<UIButton>() == null )
			yield break;

		btn.SendMessage("OnClick", null,  SendMessageOptions.DontRequireReceiver );
		
		tutoPanel.OnClickClose();
	}
	#endregion
}
