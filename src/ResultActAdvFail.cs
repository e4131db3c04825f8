/*
 * Plays the lost-stage result as one ordered schedule list. Init puts every tween at its start
 * position, hides the light, characters and reward ad, and then registers six steps with the base
 * class. Each step is a Schedule that pairs a play method, which animates, with a skip method,
 * which jumps to the final state. Both methods must call the given callback so the base class can
 * move on. Coin counting and the ad offer are handed to ResultCoin and ResultRewardAdBase through
 * the same play/skip callback pattern.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResultActAdvFail : ResultActBase {

    [SerializeField]private ResultLight resultLight;
    [SerializeField]private List<Character3DView> characterViewList;
    [SerializeField]private TweenPosition tweenResult;
    [SerializeField]private TweenPosition tweenCoin;
    [SerializeField]private ResultCoin coin;
    [SerializeField]private ResultRewardAdBase rewardAd;
    [SerializeField]private List<TweenPosition> tweenPosListButton;

    /// <summary>
    /// Must run before the base Play. Until AddScheduleList is called, the base sees zero lists and
    /// Play ends at once. Tweens are reset to their from positions first so the panels stay
    /// off-screen until their step plays.
    /// </summary>
    public override void Init(){
        InitResult();
        InitCoin();
        InitRewardAd();
        InitButtons();
        SetLightActive(false);
        SetCharacterActive(false);

        AddScheduleList(GetScheduleList_1());
    }

    private void InitResult(){
        tweenResult.enabled = false;
        tweenResult.transform.localPosition = tweenResult.from;
    }

    private void InitCoin(){
        tweenCoin.enabled = false;
        tweenCoin.transform.localPosition = tweenCoin.from;
    }

    private void InitRewardAd(){
        rewardAd.Disable();
    }

    private void InitButtons(){
        for(int i=0; i<tweenPosListButton.Count; i++){
            tweenPosListButton[i].enabled = false;
            tweenPosListButton[i].transform.localPosition = tweenPosListButton[i].from;
        }
    }

    /// <summary>
    /// The order here is the on-screen order, and each step starts only after the previous one has
    /// called its callback.
    /// </summary>
    private List<Schedule> GetScheduleList_1(){
        return new List<Schedule>{
            CreateActSchedule_ShowCharacter(),
            CreateActSchedule_ShowResult(),
            CreateActSchedule_ShowCoin(),
            CreateActSchedule_Coin(),
            CreateActSchedule_RewardAd(),
            CreateActSchedule_ShowButton(),
        };
    }

    private void SetLightActive(bool _enabled){
        resultLight.SetActive(_enabled);
    }

    private void SetCharacterActive(bool _enabled){
        for(int i=0; i<characterViewList.Count; i++){
            if(_enabled){
                characterViewList[i].Show();
            } else {
                characterViewList[i].Hide();
            }
        }
    }

    private Schedule CreateActSchedule_ShowCharacter(){
        return new Schedule(PlayAct_ShowCharacter, SkipAct_ShowCharacter);
    }

    /// <summary>
    /// Waits 0.5 s, shows the light and the characters together, then waits 0.2 s more, so the step
    /// ends about 0.7 s after it starts.
    /// </summary>
    private void PlayAct_ShowCharacter(Action _onEnd){
        DoAfterDelay(0.5f, () => {
            SetLightActive(true);
            SetCharacterActive(true);
            DoAfterDelay(0.2f, () => {
                _onEnd();
            });
        });
    }

    private void SkipAct_ShowCharacter(Action _onEnd){
        SetLightActive(true);
        SetCharacterActive(true);
        _onEnd();
    }

    private Schedule CreateActSchedule_ShowResult(){
        return new Schedule(PlayAct_ShowResult, SkipAct_ShowResult);
    }

    private void PlayAct_ShowResult(Action _onEnd){
        PlayTween(tweenResult, () => {
            _onEnd();
        });
    }

    /// <summary>
    /// The tween is disabled before the panel snaps to its end position, so it stops driving the
    /// panel's position.
    /// </summary>
    private void SkipAct_ShowResult(Action _onEnd){
        tweenResult.enabled = false;
        tweenResult.transform.localPosition = tweenResult.to;
        _onEnd();
    }

    
    private Schedule CreateActSchedule_ShowCoin(){
        return new Schedule(PlayAct_ShowCoin, SkipAct_ShowCoin);
    }

    private void PlayAct_ShowCoin(Action _onEnd){
        PlayTween(tweenCoin, () => {
            _onEnd();
        });
    }

    private void SkipAct_ShowCoin(Action _onEnd){
        tweenCoin.enabled = false;
        tweenCoin.transform.localPosition = tweenCoin.to;
        _onEnd();
    }

    private Schedule CreateActSchedule_Coin(){
        return new Schedule(PlayAct_Coin, SkipAct_Coin);
    }

    /// <summary>
    /// ResultCoin receives the callback for the coin count and must invoke it for the schedule to
    /// advance to the ad step.
    /// </summary>
    private void PlayAct_Coin(Action _onEnd){
        coin.PlayAct(_onEnd);
    }

    private void SkipAct_Coin(Action _onEnd){
        coin.SkipAct(_onEnd);
    }

    private Schedule CreateActSchedule_RewardAd(){
        return new Schedule(PlayAct_RewardAd, SkipAct_RewardAd);
    }

    private void PlayAct_RewardAd(Action _onEnd){
        rewardAd.PlayAct(_onEnd);
    }

    private void SkipAct_RewardAd(Action _onEnd){
        rewardAd.SkipAct(_onEnd);
    }

    private Schedule CreateActSchedule_ShowButton(){
        return new Schedule(PlayAct_ShowButton, SkipAct_ShowButton);
    }

    /// <summary>
    /// Only the first button's onFinished is hooked, so the step ends when that tween finishes,
    /// whatever the other buttons, started in the same frame, are still doing.
    /// </summary>
    private void PlayAct_ShowButton(Action _onEnd){
        for(int i=0; i<tweenPosListButton.Count; i++){
            if(i==0){
                EventDelegate.Set(tweenPosListButton[i].onFinished, () => {
                    _onEnd();
                });
            }
            tweenPosListButton[i].enabled = true;
            tweenPosListButton[i].ResetToBeginning();
            tweenPosListButton[i].PlayForward();
        }
    }

    private void SkipAct_ShowButton(Action _onEnd){
        for(int i=0; i<tweenPosListButton.Count; i++){
            tweenPosListButton[i].enabled = false;
            tweenPosListButton[i].transform.localPosition = tweenPosListButton[i].to;
        }
        _onEnd();
    }

}
