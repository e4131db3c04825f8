/*
 * Popup showing one collection item's details: icon, 3D model, name, description and grade. The
 * layout depends on whether the item is a cubie (Character or CompleteCharGacha type) or a pet.
 * Init defers all setup until the open tween starts through StartTweenDelay, so data stays unset
 * until then. InitPanel turns off the automatic tween and binds the close button. Pet descriptions
 * are split on newlines across two labels, with a single-line layout used when there is only one
 * line.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelCollectionItemInfo : BasePanel {

	#region Serialize Field
	[SerializeField] private UIButton btnClose;
	[SerializeField] private GameObject cubieIcon;
	[SerializeField] private GameObject petIcon;
	[SerializeField] private UILabel lblName;
	[SerializeField] private List<GameObject> gradeList;
	[SerializeField] private GameObject cubieDescRoot;
    [SerializeField] private UILabel lblCubieDesc;
    [SerializeField] private GameObject petDescRoot;
	[SerializeField] private UILabel lblPetDesc;
    [SerializeField] private UILabel lblPetDesc2;
	[SerializeField] private UILabel lblPetDescWith;
    [SerializeField] private UIWidget petDescTable;
    [SerializeField] private UIWidget petDescTableSingle;
    [SerializeField] private UILabel lblPetDescSingle;
    [SerializeField] private Character3DView cubieView;
	[SerializeField] private Pet3DView petView;
	#endregion
	
	#region Private Field
	private PanelCollection.CollectionItemData data;
	#endregion

    #region Unity

    public override void Close() {
        DestroyWithTween();
    }

    #endregion
    
    public void Init( PanelCollection.CollectionItemData _data ) {
        // data is assigned inside the delayed callback, so every Set method below runs only after
        // it is set.
        StartTweenDelay( () => {
            data = _data;
            SetIcon();
            SetModel();
            SetName();
            SetDesc();
            SetGrade();
        } );
	}
	
    protected override void InitPanel() {
        // Set before base.InitPanel so the tween is left to StartTweenDelay in Init.
        autoStartTween = false;
        EventDelegate.Set( btnClose.onClick, Close );
        base.InitPanel();
    }

    private bool IsCubie() {
        return ( data.type == PanelCollection.CollectionItemType.Character || data.type == PanelCollection.CollectionItemType.CompleteCharGacha );
    }

	private void SetIcon() {
		NGUITools.SetActive( cubieIcon, false );
		NGUITools.SetActive( petIcon, false );
        
		if ( IsCubie() ) {
            NGUITools.SetActive( cubieIcon, true );
        }
        else {
            NGUITools.SetActive( petIcon, true );
		}
	}
	
	private void SetModel() {
        if ( IsCubie() )
            cubieView.CreateModel( data.mid, !data.has );
        else
            petView.CreateModel( data.mid, !data.has );
	}
	
	private void SetName() {
		lblName.text = data.name;
	}
	
	private void SetDesc() {
		NGUITools.SetActive( cubieDescRoot, false );
		NGUITools.SetActive( petDescRoot, false );
		
		if ( IsCubie() ) {
			NGUITools.SetActive( cubieDescRoot, true );
            lblCubieDesc.text = data.desc.Replace( "\n", " " ); // 필요없는 개행문자 삭제
        }
		else {
			NGUITools.SetActive( petDescRoot, true );
			lblName.text = data.name;
            lblPetDesc.text = data.nick;
			lblPetDescSingle.text = data.nick;
			NGUITools.SetActive( lblPetDesc2.gameObject, false );
			NGUITools.SetActive( lblPetDescWith.gameObject, false );
            NGUITools.SetActive( petDescTableSingle.gameObject, false );

            // 개행을 통해 상세 설명 2줄 표시중이므로, 두 줄로 파싱해서 입력
            string[] separator = { "\n" };
            string desc = data.desc;

            // Example: "A\nB" puts "A" in lblPetDesc2 and "B" in lblPetDescWith. "A" alone shows
            // only lblPetDesc2 and switches to the single table. "\nB" leaves lblPetDesc2 hidden
            // but shows "B". Anything after a second newline is not displayed.
            string[] strArray = desc.Split( separator, System.StringSplitOptions.None );
            if ( string.Empty != strArray[0] ) {
                lblPetDesc2.text = strArray[0];
                NGUITools.SetActive( lblPetDesc2.gameObject, true );
            }
            
            if ( strArray.Length > 1 ) {
                lblPetDescWith.text = strArray[1];
                NGUITools.SetActive( lblPetDescWith.gameObject, true );
            }
            // 메인 라벨 1줄만 표시되야 하는 경우
            else {
                NGUITools.SetActive( petDescTable.gameObject, false );
                NGUITools.SetActive( petDescTableSingle.gameObject, true );
            }
        }
	}

    private void SetGrade() {
		for ( int i = 0; i < gradeList.Count; i++ ) {
			NGUITools.SetActive( gradeList[i], false );
        }

        // Grades are 1-based: grade 1 shows gradeList[0], so the grade must be between 1 and
        // gradeList.Count.
        int listIndex = data.grade - 1;
        NGUITools.SetActive( gradeList[listIndex], true );
	}
}
