/*
 * Moves in-game tutorial focus marks over fixed world positions chosen per stage. Init reads the
 * current G.stageId and fills destPosList with one empty GameObject per position. Each
 * focus-enable event pairs a mark, on its first appearance, with the next unused position in that
 * list. Update then places every currently enabled mark over its paired position each frame
 * through the base class's SetPos. Disable events only drop a mark from the enabled list, so its
 * pairing survives a later re-enable.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// インゲームチュートリアルのフォーカス位置をコントロールするコンポーネント
/// パフォーマンス向上のためにInitで初期化する
/// </summary>
public class InGameTutorialFocusPosControl : TutorialFocusPosControlBase<InGameTutorialFocusPosControl>
{
    /// <summary>
    /// Next unused index into destPosList; it only grows, one step per newly seen mark.
    /// </summary>
    private int curFocusMarkIndex = 0;
    /// <summary>フォーカスするポジションのリスト</summary>
    private List<Transform> destPosList = new List<Transform>();

    /// <summary>
    /// Marks currently shown. Update walks only this list, and a mark added twice stays in it after
    /// one disable, since Remove drops one entry.
    /// </summary>
    private List<Transform> enabledFocusMarkList = new List<Transform>();
    /// <summary>フォーカスマークとフォーカスポジションの組</summary>
    private Dictionary<Transform, Transform> focusMarks = new Dictionary<Transform, Transform>();

    /// <summary>
    /// 現在のステージがチュートリアルステージであるかを判定する
    /// </summary>
    public static bool IsTutorialStage()
    {
        // True only for the ids listed below, which are the same ids Init prepares positions for;
        // any other stage id gives false.
        bool isTutorial = false;
        switch (G.stageId)
        {
            case (int)ETutorialID.ID_0001:
            case (int)ETutorialID.ID_0002:
            case (int)ETutorialID.ID_0003:
            case (int)ETutorialID.ID_0004:
            case (int)ETutorialID.ID_0005:
            case (int)ETutorialID.ID_0006:
            case (int)ETutorialID.ID_0007:
            case (int)ETutorialID.ID_0008:
            case (int)ETutorialID.ID_0010:
            case (int)ETutorialID.ID_0011:
            case (int)ETutorialID.ID_0013:
                isTutorial = true;
                break;
        }
        return isTutorial;
    }

    public void Init()
    {
        // Must run before the first focus mark is enabled, since OnEnableTutorialFocus reads
        // destPosList; for an unlisted stage id nothing is added. Each call appends to destPosList
        // rather than replacing it.
        switch (G.stageId)
        {
            case (int)ETutorialID.ID_0001:
                InitDestPos_Stage1();
                break;
            case (int)ETutorialID.ID_0002:
                InitDestPos_Stage2();
                break;
            case (int)ETutorialID.ID_0003:
                InitDestPos_Stage3();
                break;
            case (int)ETutorialID.ID_0004:
                InitDestPos_Stage4();
                break;
            case (int)ETutorialID.ID_0005:
                InitDestPos_Stage5();
                break;
            case (int)ETutorialID.ID_0006:
                InitDestPos_Stage6();
                break;
            case (int)ETutorialID.ID_0007:
                InitDestPos_Stage7();
                break;
            case (int)ETutorialID.ID_0008:
                InitDestPos_Stage8();
                break;
            case (int)ETutorialID.ID_0010:
                InitDestPos_Stage10();
                break;
            case (int)ETutorialID.ID_0011:
                InitDestPos_Stage11();
                break;
            case (int)ETutorialID.ID_0013:
                InitDestPos_Stage13();
                break;
        }

    }

    protected override void OnEnableTutorialFocus(EUIEvent _e)
    {
        var focusMark = _e.trans;
        // Pairing happens once per mark. With stage 5's three positions, the first new mark gets
        // index 0, the second index 1 and the third index 2, while re-enabling the first keeps
        // index 0.
        if (!focusMarks.ContainsKey(focusMark))
        {
            var dest = this.GetDest(curFocusMarkIndex);
            focusMarks.Add(focusMark, dest);
            curFocusMarkIndex++;
        }
        
        this.enabledFocusMarkList.Add(focusMark);
    }

    protected override void OnDisableTutorialFocus(EUIEvent _e)
    {
        var focusMark = _e.trans;
        this.enabledFocusMarkList.Remove(focusMark);
    }

    private void Update()
    {
        Transform destTrans = null;
        // Runs every frame so marks track their destinations as gameCam moves. The focusMarks
        // lookup always finds the mark, because a mark is stored there before it is added to the
        // enabled list.
        for (int i = 0; i < enabledFocusMarkList.Count; i++)
        {
            destTrans = focusMarks[enabledFocusMarkList[i]];
            base.SetPos(enabledFocusMarkList[i], gameCam, destTrans);
        }
    }

    // テスト用の際は位置を値で指定する方法をとっていましたが、
    // 現在はポジション作成用のゲームオブジェクトを作成してそれを使用する方法をとっています

    private void AddDest(List<Vector3> _destPosList)
    {
        for (int i = 0; i < _destPosList.Count; i ++)
        {
            // Each position becomes a new empty GameObject whose transform is stored; e.g. stageId
            // 3 with two positions adds Dest_3_0 and Dest_3_1.
            var tmpDest = new GameObject();
            tmpDest.name = string.Format("Dest_{0}_{1}", G.stageId, i);
            tmpDest.transform.position = _destPosList[i];
            destPosList.Add(tmpDest.transform);
        }
    }

    // ステージごとのデスティネーション位置の初期化処理
    // ステージごとに初期化し、_focusMarkIndex 0が1つ目のFocusMark、 1が2つ目のFocusMark
    private Transform GetDest(int _focusMarkIndex)
    {
        // The stage needs at least as many positions as distinct marks enabled; a larger index
        // makes the List indexer throw.
        return this.destPosList[_focusMarkIndex];
    }

    /// <summary>
    /// Each stage method lists world positions in the order marks will claim them, then hands them
    /// to AddDest; the trailing notes name what each point refers to.
    /// </summary>
    private void InitDestPos_Stage1()
    {
        var destPosList = new List<Vector3>
        {
            new Vector3(0.00f, 0.0f, 5.00f), // 1
            new Vector3(-7.62f, 0.0f, -4.68f), // 4
        };

        this.AddDest(destPosList);
    }

    private void InitDestPos_Stage2()
    {
        var destPosList = new List<Vector3>
        {
            new Vector3(-17.2f, -15.2f, 11.19f), // TachDummyCollider
            new Vector3(-18.3f, -15f, 10.407f), // TachDummyCollider2
        };
        
        this.AddDest(destPosList);
    }

    private void InitDestPos_Stage3()
    {
        var destPosList = new List<Vector3>
        {
            new Vector3(0.00f,-0.03f,-4.96f), // tachDummyCollider1の前
            new Vector3(0.00f,0.00f,-4.25f), // ffcCollider1
        };

        this.AddDest(destPosList);
    }

    private void InitDestPos_Stage4()
    {
        var destPosList = new List<Vector3>
        {
            new Vector3(7.00f,0.00f,4.667f), // tapColliderの中心
        };

        this.AddDest(destPosList);
    }

    private void InitDestPos_Stage5()
    {
        var destPosList = new List<Vector3>
        {
            new Vector3(-5.74f, 2.02f, 0.00f), // actionRect_touch
            new Vector3(-4.34f,0.00f,0.00f), // tachMokumokuRect_move
            new Vector3(-5.31f, 0.808f, 0.00f), // actionRect_touchMoveEnd
        };
        
        this.AddDest(destPosList);
    }

    private void InitDestPos_Stage6()
    {
        var destPosList = new List<Vector3>
        {
            new Vector3(0.00f, 0.511f, -3.889f), // tapPlaneRect1
        };
        
        this.AddDest(destPosList);
    }

    private void InitDestPos_Stage7()
    {
        var destPosList = new List<Vector3>
        {
            new Vector3(5.81f, 0.52f, 0.0f), // actionRect_touch
            new Vector3(4.55f, 0.00f, 0.00f), // tachDokandoRect_move
        };

        this.AddDest(destPosList);
    }

    private void InitDestPos_Stage8()
    {
        var destPosList = new List<Vector3>
        {
            new Vector3(-5.06f, 0.40f, -0.28f), // actionRect_touch
            new Vector3(-4.44f, 0.0f, 0.0f), // tachIchibanRect_move
            new Vector3(-5.466f, 0.166f, 0.0f), // actionRect_touchMoveEnd
        };

        this.AddDest(destPosList);
    }

    private void InitDestPos_Stage10()
    {
        var destPosList = new List<Vector3>
        {
            new Vector3(7.00f,0.02100001f,0.00f), // tapRect2の中心
        };

        this.AddDest(destPosList);
    }

    private void InitDestPos_Stage11()
    {
        var destPosList = new List<Vector3>
        {
            new Vector3(-2.00f,0.00f,13.00f), // collision_car_stay
        };

        this.AddDest(destPosList);
    }

    private void InitDestPos_Stage13()
    {
        var destPosList = new List<Vector3>
        {
            new Vector3(5f,0.09999943f,4f), // tapCollider4の中心
        };

        this.AddDest(destPosList);
    }
}
