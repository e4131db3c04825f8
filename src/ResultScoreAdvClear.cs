/*
 * Counts the clear score up in three timed steps: game score, then heart score, then bonus score.
 * Each step adds its part to the shared total counter. The game step also reads the star
 * thresholds and starts a per-frame watcher. The watcher fires the first, second and third star
 * events as the counted total passes them, and it reports the current total. The heart and bonus
 * steps slide their panel in and count their own number alongside the total. Skipping snaps panels
 * and counters to their end values, and the bonus step's skip also settles the total at the final
 * score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class ResultScoreAdvClear : ResultScoreBase
{
    [SerializeField]
    private TweenPosition tweenBonusScore;
    [SerializeField]
    private NumberPlusActor bonusScoreActor;
    [SerializeField]
    private TweenPosition tweenHeartScore;
    [SerializeField]
    private NumberPlusActor heartScoreActor;
    [SerializeField]
    private UILabel lblHeartNum;

    private int gameScore;
    private int bonusScore;
    private int heartScore;
    private List<int> missionList;
    private Coroutine totalScoreCheckCoroutine;

    private readonly float DURATION_GAME_SCORE = 1f;
    private readonly float DURATION_BONUS_SCORE = 0.2f;
    private readonly float DURATION_HEART_SCORE = 0.2f;
    
    public override void Init()
    {
        base.Init();
        
        gameScore = Game.result.finalScore.gameScore;
        
        // Both panels go to their start positions and their counters go to 0, so the play steps
        // can slide and count from there.
        InitBonusScore();
        InitHeartScore();
    }

    protected override List<Schedule> GetScheduleList()
    {
        return new List<Schedule>()
        {
            CreateActSchedule_GameScore(),
            
            CreateActSchedule_HeartScore(),
            
            CreateActSchedule_BonusScore(),
        };
    }
    
    private Schedule CreateActSchedule_GameScore()
    {
        return new Schedule(PlayAct_GameScore, SkipAct_GameScore);
    }
    
    private void PlayAct_GameScore(Action _onEnd)
    {
        missionList = G.LOBBY_ADV.stage.starMission;
        // The watcher runs alongside all three counts. It ends after the last threshold or when
        // the bonus skip stops it.
        totalScoreCheckCoroutine = StartCoroutine(CheckTotalScoreForStar());
        
        // The step ends when the total has counted up by gameScore over one second.
        totalScore.Plus(gameScore, DURATION_GAME_SCORE, missionList, _onEnd);
    }
    
    private void SkipAct_GameScore(Action _onEnd)
    {
        // The total keeps counting here. A skip always runs on through the bonus skip, which snaps
        // the total to its final value.
        _onEnd();
    }
    
    private Schedule CreateActSchedule_HeartScore()
    {
        return new Schedule(PlayAct_HeartScore, SkipAct_HeartScore);
    }
    
    private void PlayAct_HeartScore(Action _onEnd)
    {
        tweenHeartScore.ResetToBeginning();
        tweenHeartScore.PlayForward();
        tweenHeartScore.SetOnFinished(()=>
        {
            // The part counter runs on its own, and only the total's completion ends the step.
            heartScoreActor.Plus(heartScore, DURATION_HEART_SCORE, () =>{});
            totalScore.Plus(heartScore, DURATION_HEART_SCORE, missionList, () =>
            {
                _onEnd();
            });
        });
    }
    
    private void SkipAct_HeartScore(Action _onEnd)
    {
        tweenHeartScore.enabled = false;
        tweenHeartScore.transform.localPosition = tweenHeartScore.to;
        
        heartScoreActor.Stop();
        heartScoreActor.SetNumberDirectly(heartScore);
        
        _onEnd();
    }
    
    private Schedule CreateActSchedule_BonusScore()
    {
        return new Schedule(PlayAct_BonusScore, SkipAct_BonusScore);
    }
    
    private void PlayAct_BonusScore(Action _onEnd)
    {
        tweenBonusScore.ResetToBeginning();
        tweenBonusScore.PlayForward();
        tweenBonusScore.SetOnFinished(()=>
        {
            bonusScoreActor.Plus(bonusScore, DURATION_BONUS_SCORE, () =>{});
            totalScore.Plus(bonusScore, DURATION_BONUS_SCORE, missionList, () =>
            {
                _onEnd();
            });
        });
    }
    
    private void SkipAct_BonusScore(Action _onEnd)
    {
        tweenBonusScore.enabled = false;
        tweenBonusScore.transform.localPosition = tweenBonusScore.to;
        
        bonusScoreActor.Stop();
        bonusScoreActor.SetNumberDirectly(bonusScore);

        StopCheckTotalScore();
        totalScore.Stop();
        // Uses finalScore.score directly, so any count still running from the game or heart step
        // ends at this value.
        totalScore.SetNumberDirectly(Game.result.finalScore.score);
        
        _onEnd();
    }

    private void InitBonusScore()
    {
        tweenBonusScore.enabled = false;
        tweenBonusScore.transform.localPosition = tweenBonusScore.from; 
        
        bonusScore = Game.result.finalScore.bonusScore;
        bonusScoreActor.Init(0);
    }

    private void InitHeartScore()
    {
        tweenHeartScore.enabled = false;
        tweenHeartScore.transform.localPosition = tweenHeartScore.from; 
        
        heartScore = Game.result.finalScore.heartScore;
        heartScoreActor.Init(0);
        
        // Shows the remaining hearts, for example "x3".
        lblHeartNum.text = string.Format("x{0}", Game.result.remainHeartNum);
    }
    
    private void StopCheckTotalScore()
    {
        // This is null when the game step never played, and then nothing is stopped.
        if (totalScoreCheckCoroutine != null)
        {
            StopCoroutine(totalScoreCheckCoroutine);
        }   
    }
    
    private IEnumerator CheckTotalScoreForStar()
    {
        // Entry i fires star i+1 for missionList[i], so the thresholds must be in star order.
        List<Action> _eventList = new List<Action>()
        {
            ()=>{G.DispatchEvent(EventCreator.GetSuccessStar_1());},
                ()=>{G.DispatchEvent(EventCreator.GetSuccessStar_2());}, 
                    ()=>{G.DispatchEvent(EventCreator.GetSuccessStar_3());}
        };
        
        int _curIndex = 0;
        while(true)
        {
            // This compares against the number being shown. With thresholds 1000, 2000 and 3000
            // and a count that jumps from 900 to 2500 in one frame, star 1 fires that frame and
            // star 2 fires the next, since only one index is passed per frame.
            if (missionList[_curIndex] <= totalScore.GetCurNumber())
            {
                _eventList[_curIndex]();

                _curIndex++;
                
                if (missionList.Count <= _curIndex)
                {
                    // The loop leaves before the score update below, so the score updates stop
                    // once the last star has fired.
                    break;
                }
            }
            G.DispatchEvent(EventCreator.UpdateAdvClearScore((int)totalScore.GetCurNumber()));
            yield return null;
        }   
    }
}
