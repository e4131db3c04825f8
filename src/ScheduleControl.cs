/*
 * Runs a list of steps in order, where each step is a play delegate and a skip delegate that take
 * a completion callback. Play starts from the first step and moves on once per frame after the
 * running step signals done, tracking the current index. Skip stops that run, skips from the
 * current index through the last step, and then calls its own callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Schedule
{
    private Action<Action> play = (_onEnd) => { };
    private Action<Action> skip = (_onEnd) => { };

    public Schedule(Action<Action> _play, Action<Action> _skip)
    {
        play = _play;
        skip = _skip;
    }
    
    public void Play(Action _onEnd)
    {
        play(_onEnd);
    }
    
    public void Skip(Action _onEnd)
    {
        skip(_onEnd);
    }
}

public class ScheduleControl
{
    private Action onEndPlay = () => { };
    private List<Schedule> scheduleList = new List<Schedule>();
    private int curScheduleIndex;
    
    /// <summary>
    /// Kept so that Skip can stop the play run before it starts skipping.
    /// </summary>
    private Task playCoroutine;

    public void AddSchedule(List<Schedule> _scheduleList)
    {
        for (int i = 0; i < _scheduleList.Count; i++)
        {
            AddSchedule(_scheduleList[i]);
        }
    }
    
    public void AddSchedule(Schedule _schedule)
    {
        scheduleList.Add(_schedule);
    }

    public void Play(Action _onEnd)
    {
        onEndPlay = _onEnd;
        playCoroutine = new Task(Play_Coroutine(0));
    }
    
    public void Skip(Action _onEnd)
    {
        StopPlaying();
        
        // For example, with three steps and step 1 playing, step 1's skip runs, then step 2's
        // skip, then _onEnd.
        int _to = scheduleList.Count - 1;
        if (curScheduleIndex < 0)
        {
            _onEnd();
            return;
        }
        new Task(Skip_Coroutine(curScheduleIndex, _to, () =>
        {
            _onEnd();
        }));
    }

    private void StopPlaying()
    {
        if (playCoroutine != null)
        {
            playCoroutine.Stop();
        }
    }

    private IEnumerator Skip_Coroutine(int _from, int _to, Action _onEnd)
    {
        bool _skipEnd = false;
        
        int _index = _from;
        scheduleList[_index].Skip(() =>
        {
            // The callback only sets a flag, and the loop checks it on the next frame. Even a step
            // that finishes at once therefore advances only one step per frame.
            _skipEnd = true;
        });
        
        while (true)
        {
            if (_skipEnd == true)
            {
                if (_to <= _index)
                {
                    _onEnd();
                    break;
                }
                
                _index++;
                _skipEnd = false;
                scheduleList[_index].Skip(() =>
                {
                    _skipEnd = true;
                });
            }
            yield return null;
        }
    }

    
    private IEnumerator Play_Coroutine(int _fromIndex)
    {
        
        bool _playEnd = false;
        
        curScheduleIndex = _fromIndex;
        int _to = scheduleList.Count - 1;
        scheduleList[curScheduleIndex].Play(() =>
        {
            _playEnd = true;
        });
        
        while (true)
        {
            if (_playEnd == true)
            {
                if (_to <= curScheduleIndex)
                {
                    // Set to -1 once every step has played.
                    curScheduleIndex = -1;
                    onEndPlay();
                    break;
                }
                
                curScheduleIndex++;
                _playEnd = false;
                scheduleList[curScheduleIndex].Play(() =>
                {
                    _playEnd = true; 
                });
            }
            yield return null;
        }
    }
}
