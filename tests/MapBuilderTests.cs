using System.IO;
using CABuilder;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The map builder developer tool: it has no scene, so its root is made from a prefab here and
	/// driven through its commands.
	/// </summary>
	public class MapBuilderTests
	{
		[Fact]
		public void BlocksAreCreatedOnFreeCells_AnOccupiedCellIsRefused_UndoAndRedo()
		{
			string data = GameRun.NewDataFolder();
			EngineHost.Init(GameRun.Root, data);
			string prefab = Path.Combine(data, "MapBuilder.json");
			File.WriteAllText(prefab, "{ \"name\": \"MapBuilder\", \"components\": [ { \"type\": \"CABuilder.MapBuilder\" } ] }");
			GameObject root = EngineHost.InstantiatePrefabFile(prefab);
			BuilderModel model = MapBuilder.MODEL;
			Assert.Equal(root.transform.Find("track"), model.blockBase.parent);

			model.AddCommand(new CommandSelectBlockOnPalette("WorldKit/P_BlockA01"));
			model.AddCommand(new CommandCreateBlock(model.selectedBlock, model.guidePos, Quaternion.identity));
			model.AddCommand(new CommandMoveGuide(new Vector3(1f, 0f, 0f), true));
			Assert.True(model.CanLocateBlock());
			model.AddCommand(new CommandCreateBlock(model.selectedBlock, model.guidePos, Quaternion.identity));
			Assert.Equal(2, model.blockBase.childCount);
			Assert.False(model.CanLocateBlock());
			Assert.False(model.CanLocateBlock(Vector3.zero));
			Assert.Equal(2, model.GetBuildHistory().Count);

			// Undo the second block and the guide move: the cell is free again; redo puts the block back.
			model.Undo();
			model.Undo();
			EngineHost.Frame();
			Assert.Equal(1, model.blockBase.childCount);
			Assert.True(model.CanLocateBlock(new Vector3(1f, 0f, 0f)));
			model.Redo();
			model.Redo();
			model.Redo();
			Assert.Equal(2, model.blockBase.childCount);
			Assert.False(model.CanLocateBlock());
			Assert.Equal("WorldKit/P_BlockA01", model.selectedBlock);
		}
	}
}
