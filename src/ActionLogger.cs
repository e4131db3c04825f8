/*
 * Records gameplay actions during a run and serializes them into one string. Each Add* method
 * wraps an event in an ActionInfo, buffers it in actionInfos and may bump a running counter. Save
 * turns every buffered ActionInfo into a "key|position" entry in logs and a per-key tally in
 * logCount, writes both behind the same header, and then replaces logs and logCount with empty
 * collections. GetCountEx reports the counters separately and can be read at any time.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class ActionLogger
{
    /// <summary>
    /// Running totals reported by GetCountEx; nothing in this class resets them, and signCount
    /// counts every turn, even when the result is not 1, 2 or 3.
    /// </summary>
    private int signCount;
    private int signBadCount;
    private int signGoodCount;
    private int signPerfectCount;
    private int obstacleCount;
    private int reviveCount;

    /// <summary>
    /// Filled only inside Save from actionInfos: logs keeps every entry in order, while logCount is
    /// keyed by action key and counts repeats.
    /// </summary>
    private List<string> logs = new List<string>();
    private Dictionary<string, int> logCount = new Dictionary<string, int>();

    /// <summary>
    /// Appended by every Add* method and read by Save; 200 is only the initial capacity.
    /// </summary>
    private List<ActionInfo> actionInfos = new List<ActionInfo>(200);

    public ActionLogger()
    {
    }

    public string Save(bool _isClear, string _stageId)
    {
        for (int i = 0; i < actionInfos.Count; ++i)
        {
            Add(actionInfos[i].GetActionKey(), actionInfos[i].pos);
        }

        StringWriter swLog = new StringWriter();
        swLog.Write("{0}|{1}|{2}|{3}|{4}|{5}", (int)Game.gameMode, _stageId, _isClear == true ? "1" : "0", G.ME.uid, G.ME.car.pid, G.ME.pet.pid);
        for (int i = 0; i < logs.Count; ++i)
        {
            swLog.Write("@{0}", logs[i]);
        }

        StringWriter swLogC = new StringWriter();
        swLogC.Write("{0}|{1}|{2}|{3}|{4}|{5}", (int)Game.gameMode, _stageId, _isClear == true ? "1" : "0", G.ME.uid, G.ME.car.pid, G.ME.pet.pid);
        // Tally order follows Dictionary enumeration, which is not guaranteed to match insertion
        // order.
        foreach (string key in logCount.Keys)
        {
            swLogC.Write("@{0}|{1}", key, logCount[key]);
        }

        string saveData = string.Format("{0}[+]{1}[+]{2}[+]{3}[+]{4}", (int)Game.gameMode, _stageId, _isClear == true ? "1" : "0", swLog.ToString(), swLogC.ToString());
        // Fresh collections, so the next Save starts its list and tally empty.
        logs = new List<string>();
        logCount = new Dictionary<string, int>();

        return saveData;
    }

    /// <summary>
    /// The order is total, perfect, good, bad, obstacle hits, revives, which is not the field
    /// declaration order. For example, 5 turns with 2 perfect, 2 good and 1 bad and nothing else
    /// give "5,2,2,1,0,0".
    /// </summary>
    public string GetCountEx()
    {
        return string.Format("{0},{1},{2},{3},{4},{5}",
            signCount,
            signPerfectCount,
            signGoodCount,
            signBadCount,
            obstacleCount,
            reviveCount
        );
    }

    /// <summary>
    /// Results 1, 2 and 3 go to the bad, good and perfect counters. The stored parameter is 1000 +
    /// _result, so result 2 logs the key "1|1002".
    /// </summary>
    public void AddActionTurn(Vector3 _pos, int _result)
    {
        ActionInfo info = new ActionInfo();
        info.AddTurn(_pos, 1000 + _result);
        actionInfos.Add(info);

        signCount++;
        switch (_result)
        {
            case 1:
                signBadCount++;
                break;
            case 2:
                signGoodCount++;
                break;
            case 3:
                signPerfectCount++;
                break;
        }
    }

    public void AddActionFever(Vector3 _pos)
    {
        ActionInfo info = new ActionInfo();
        info.AddFever(_pos);
        actionInfos.Add(info);
    }

    public void AddActionSpecial(Vector3 _pos, TYPE_ABILITY_ACTION _type)
    {
        ActionInfo info = new ActionInfo();
        info.AddSpecial(_pos, 1000 + (int)_type);
        actionInfos.Add(info);
    }

    public void AddActionDead(Vector3 _pos, TYPE_GAMEOVER _type)
    {
        ActionInfo info = new ActionInfo();
        info.AddDead(_pos, 1000 + (int)_type);
        actionInfos.Add(info);
    }

    public void AddActionRevive(Vector3 _pos, TYPE_REVIVE _reviveType)
    {
        ActionInfo info = new ActionInfo();
        info.AddRevive(_pos, 1000 + (int)_reviveType);
        actionInfos.Add(info);

        reviveCount++;
    }

    public void AddFieldItem(Vector3 _pos, TYPE_ITEM _type)
    {
        ActionInfo info = new ActionInfo();
        info.AddFieldItem(_pos, 1000 + (int)_type);
        actionInfos.Add(info);
    }

    public void AddPickable(Vector3 _pos)
    {
        ActionInfo info = new ActionInfo();
        info.AddPickable(_pos);
        actionInfos.Add(info);
    }

    public void AddNpc(Vector3 _pos, bool _damaged, bool _pressed)
    {
        ActionInfo info = new ActionInfo();
        // Damaged maps to 1, else 2; pressed maps to 2, else 1. GetActionKey pads the first value
        // to two digits, so damaged and unpressed yields "7|011".
        info.AddNpc(_pos, _damaged == true ? 1 : 2, _pressed == true ? 2 : 1);
        actionInfos.Add(info);

        if (_damaged == true)
        {
            obstacleCount++;
        }
    }

    public void AddObstacle(Vector3 _pos, bool _damaged, int _tid)
    {
        ActionInfo info = new ActionInfo();
        // Here the first key field is 8 when damaged and 9 when not, with _tid second, e.g.
        // "8|42". Damage from NPCs and from obstacles both raise obstacleCount.
        info.AddObstacle(_pos, _damaged == true ? 8 : 9, _tid);
        actionInfos.Add(info);

        if (_damaged == true)
        {
            obstacleCount++;
        }
    }

    private void Add(string _actionKey, Vector3 _pos)
    {
        logs.Add(string.Format("{0}|{1}", _actionKey, _pos.ToStringCodeCompact()));

        // A new key starts at 0, so the increment below works for first and repeated keys alike.
        if (logCount.ContainsKey(_actionKey) == false)
        {
            logCount.Add(_actionKey, 0);
        }
        logCount[_actionKey]++;
    }

    /// <summary>
    /// One recorded event. actionType picks the key layout in GetActionKey, and intParam1/intParam2
    /// hold the values the Add* method passed, already offset by 1000 where the caller added it.
    /// </summary>
    private class ActionInfo
    {
        private enum ActionType
        {
            Turn = 0,
            Fever,
            Special,
            Dead,
            Revive,
            FieldItem,
            Pickable,
            Npc,
            Obstacle,
        }

        private ActionType actionType;
        public Vector3 pos = Vector3.zero;
        private int intParam1;
        private int intParam2;

        public ActionInfo()
        {
        }

        public string GetActionKey()
        {
            string actionKey = string.Empty;

            switch (actionType)
            {
                case ActionType.Turn:
                    actionKey = string.Format("1|{0}", intParam1);
                    break;
                case ActionType.Fever:
                    // Fever and Pickable carry no parameter, so their keys are fixed strings.
                    actionKey = "2|1002";
                    break;
                case ActionType.Special:
                    actionKey = string.Format("3|{0}", intParam1);
                    break;
                case ActionType.Dead:
                    actionKey = string.Format("4|{0}", intParam1);
                    break;
                case ActionType.Revive:
                    actionKey = string.Format("5|{0}", intParam1);
                    break;
                case ActionType.FieldItem:
                    actionKey = string.Format("6|{0}", intParam1);
                    break;
                case ActionType.Pickable:
                    actionKey = "6|2001";
                    break;
                case ActionType.Npc:
                    actionKey = string.Format("7|{0:00}{1}", intParam1, intParam2);
                    break;
                case ActionType.Obstacle:
                    // Obstacle has no type prefix; intParam1, which AddObstacle sets to 8 or 9,
                    // takes its place.
                    actionKey = string.Format("{0}|{1}", intParam1, intParam2);
                    break;
                default:
                    break;
            }

            return actionKey;
        }

        public void AddTurn(Vector3 _pos, int _param)
        {
            actionType = ActionType.Turn;
            pos = _pos;
            intParam1 = _param;
        }

        public void AddFever(Vector3 _pos)
        {
            actionType = ActionType.Fever;
            pos = _pos;
        }

        public void AddSpecial(Vector3 _pos, int _param)
        {
            actionType = ActionType.Special;
            pos = _pos;
            intParam1 = _param;
        }

        public void AddDead(Vector3 _pos, int _param)
        {
            actionType = ActionType.Dead;
            pos = _pos;
            intParam1 = _param;
        }

        public void AddRevive(Vector3 _pos, int _param)
        {
            actionType = ActionType.Revive;
            pos = _pos;
            intParam1 = _param;
        }

        public void AddFieldItem(Vector3 _pos, int _param)
        {
            actionType = ActionType.FieldItem;
            pos = _pos;
            intParam1 = _param;
        }

        public void AddPickable(Vector3 _pos)
        {
            actionType = ActionType.Pickable;
            pos = _pos;
        }

        public void AddNpc(Vector3 _pos, int _param1, int _param2)
        {
            actionType = ActionType.Npc;
            pos = _pos;
            intParam1 = _param1;
            intParam2 = _param2;
        }

        public void AddObstacle(Vector3 _pos, int _param1, int _param2)
        {
            actionType = ActionType.Obstacle;
            pos = _pos;
            intParam1 = _param1;
            intParam2 = _param2;
        }
    }
}
