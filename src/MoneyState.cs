/*
 * Shows one currency amount from G.MONEY in a label, polling every half second and rewriting the
 * text only when the amount changes. Init starts the poll coroutine, and each later enable
 * restarts it. SetCurMoney formats with the current culture's group separators, so 1234567 shows
 * as 1,234,567 in English.
 */
using UnityEngine;
using System.Collections;

public class MoneyState : MonoBehaviour
{
    [SerializeField] private UILabel lbMoney;
    [SerializeField] protected TYPE_MONEY moneyType;

    private int curMoney = 0;
    private Coroutine moneyUpdater;

    protected virtual void Init()
    {
        SetCurMoney(0);
        moneyUpdater = this.StartCoroutine(UpdateMoney());
    }

    void Awake()
    {
        Init();
    }
    
    void OnEnable()
    {
        // Coroutines stop when the object is deactivated, so each enable starts the poll again;
        // the null check skips this if Init never started one.
        if (null != moneyUpdater) {
            StopCoroutine(moneyUpdater);
            moneyUpdater = this.StartCoroutine(UpdateMoney());
        }
    }

    private IEnumerator UpdateMoney()
    {
        while (true) {
            // Until G.MONEY exists the label keeps its last value.
            if (null != G.MONEY && GetMoney() != curMoney) {
                SetCurMoney(GetMoney());
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void SetCurMoney(int _money)
    {
        curMoney = _money;
        lbMoney.text = curMoney.ToString("N0");
    }

    private int GetMoney()
    {
        int money = 0;
        switch (moneyType)
        {
            case TYPE_MONEY.bube:
                money = G.MONEY.bube;
                break;
            case TYPE_MONEY.coin:
                money = G.MONEY.coin;
                break;
            case TYPE_MONEY.cube:
                money = G.MONEY.cube;
                break;
        }
        return money;
    }
}
