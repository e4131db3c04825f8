using System;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// The car's DOTween sequences, kept on game time: paused and resumed with the game. The end
/// callback runs when a sequence completes.
/// </summary>
public class CTSTween : SingletonMB2<CTSTween>
{
	private List<Sequence> sequences = new List<Sequence>();
	private bool paused;

	public void Init()
	{
		Clear();
	}

	public static void Add(Sequence _seq, Action<Sequence> _onEnd)
	{
		List<Sequence> list = instance.sequences;
		list.Add(_seq);
		if (instance.paused) _seq.Pause();
		_seq.OnComplete(() =>
		{
			list.Remove(_seq);
			if (_onEnd != null) _onEnd(_seq);
		});
	}

	/// <summary>
	/// Kills every sequence (the race ended).
	/// </summary>
	public static void Clear()
	{
		List<Sequence> list = instance.sequences;
		foreach (Sequence seq in list.ToArray())
			seq.Kill();
		list.Clear();
	}

	private void Update()
	{
		if (Game.isPaused == paused)
			return;

		paused = Game.isPaused;
		foreach (Sequence seq in sequences)
		{
			if (paused) seq.Pause();
			else seq.Play();
		}
	}
}
