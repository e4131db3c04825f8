/*
 * Shop entry for a random boost. Refresh shows it only while info.count is above zero, turns on
 * the icon matching info.random, and then selects it. Selecting shows the matching description and
 * sends OnClick_BoostRandom to the owner, so Init must have set owner before any refresh or click.
 */
using System;
using UnityEngine;

public class ItemShopBoostRandom : MonoBehaviour
{
    public UIWidget[] boostRandIcons;
    public UISprite[] boostRandDescs;

    [NonSerialized]
    public DProdItemBoost info;

    private GameObject owner;

    public void Init(GameObject _owner, DProdItemBoost _info)
    {
        owner = _owner;
        info = _info;

        Refresh();
    }

    public void Refresh()
    {
        if (info.count > 0)
        {
            NGUITools.SetActive(this.gameObject, true);

            // info.random is 1-based; random 2 shows only the icon at index 1, and a value outside
            // the array shows none.
            for (int i = boostRandIcons.Length - 1; i > -1; i--)
            {
                NGUITools.SetActive(boostRandIcons[i].gameObject, i == info.random - 1);
            }

            // Refresh also selects the entry, so the owner is notified on every refresh where
            // count is above zero.
            OnClickSelect();
        }
        else
        {
            NGUITools.SetActive(this.gameObject, false);
        }
    }

    public void ShowDesc()
    {
        for (int i = boostRandDescs.Length - 1; i > -1; i--)
        {
            NGUITools.SetActive(boostRandDescs[i].gameObject, i == info.random - 1);
        }
    }

    public void HideDesc()
    {
        for (int i = boostRandDescs.Length - 1; i > -1; i--)
        {
            NGUITools.SetActive(boostRandDescs[i].gameObject, false);
        }
    }

	public void OnClickSelect()
	{
		ShowDesc();

        // Passes this component so the owner can read info; nothing happens if the owner has no
        // handler.
        owner.SendMessage("OnClick_BoostRandom", this, SendMessageOptions.DontRequireReceiver);
    }
}
