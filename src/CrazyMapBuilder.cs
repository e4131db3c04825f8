// Builds the crazy-mode lobby map from its DMap (BuilderChapterMap) as "CrazyMap" under the parent and
// puts the stage holders on its stage blocks.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CrazyMapBuilder
{
	public static void Build(Transform _parent, DMap _map, Action<Transform> _onComplete)
	{
		BuilderChapterMap _builder = _parent.GetComponent<BuilderChapterMap>();
		if (null == _builder)
		{
			_builder = _parent.gameObject.AddComponent<BuilderChapterMap>();
		}
		_builder.Init(_map, (Transform _track) => {
			_track.name = "CrazyMap";
			_track.parent = _parent;
			_track.localPosition = Vector3.zero;
			_track.localRotation = Quaternion.identity;
			_track.localScale = Vector3.one;

			// holders go on the stage blocks only (branch tiles have no stage number)
			int _curStageID = null != G.LOBBY_CRA.stage ? G.LOBBY_CRA.stage.id : 0;
			List<ItemStageMapBlock> _blocks = new List<ItemStageMapBlock>();
			foreach (ItemStageMapBlock _block in _track.GetComponentsInChildren<ItemStageMapBlock>())
			{
				if (0 < _block.stageNum)
				{
					_block.Usable = _block.stageNum <= _curStageID;
					_blocks.Add(_block);
				}
			}
			_blocks.Sort((_a, _b) => _a.stageNum - _b.stageNum);
			MapHolderManagerBase<CrazyMapHolderManager>.Init(_track, _blocks);

			_onComplete(_track);
		}, false);
	}
}
