// The retry button of the result screens: what to do before leaving (hide models) and the retry itself.
using System;
using UnityEngine;

public class RetryButton : MonoBehaviour
{
	public Action onClick = () => { };
	public Action onBeforeRetry = () => { };

	[SerializeField] private UIButton btn = null;

	void Awake()
	{
		EventDelegate.Set(btn.onClick, OnClick_Retry);
	}

	void OnClick_Retry()
	{
		onBeforeRetry();
		onClick();
	}
}
