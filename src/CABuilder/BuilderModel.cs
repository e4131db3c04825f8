/*
 * Holds the builder's shared state: camera, guide and floor positions, the selected block, a map
 * of occupied cells and an undo/redo command list. Setters store the new value and then announce
 * it through the internal EventDispatcher. The event objects come from small per-category pools,
 * which the dispatcher marks busy and then resets. AddCommand, Undo and Redo move a cursor over
 * the history and fire REBUILD_HISTORY after each change. Created blocks register in the grid so
 * that CanLocateBlock refuses occupied positions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CABuilder
{
		public class BuilderModel
		{
				public Transform blockBase { get; private set; }
				
				public Vector3 cameraPos { get; private set; }
				public Vector3 guidePos { get; private set; }
				public int floorY { get; private set; }
				
				public string selectedBlock { get; private set; }
				
				public BuildState buildState { get; private set; }
				
				/// <summary>
				/// Count of applied commands; entries before this index are done, and entries from
				/// it onward are undone and wait for Redo.
				/// </summary>
				private int historyIdx;
				
				private Transform track;
				private EventDispatcher ed = new EventDispatcher();
				
				private List<EventBase> historyEvents = new List<EventBase>();
				private List<EventBase> positionEvents = new List<EventBase>();
				private List<EventBase> blockEvents = new List<EventBase>();

				private List<Command> history = new List<Command>();
				/// <summary>
				/// Maps the position key of each placed block to its GameObject; a later AddBlock
				/// with the same key replaces the entry.
				/// </summary>
				private Dictionary<string, GameObject> blockGrid = new Dictionary<string, GameObject>();
				
				public BuilderModel(Transform _track)
				{
						this.track = _track;
						
						GameObject go = new GameObject();
						go.name = "_BLOCK";
						this.blockBase = go.transform;
						this.blockBase.parent = this.track;
						
						this.SetBuildState(BuildState.BUILD);
				}
				
				public void SetBuildState(BuildState _state)
				{
						this.buildState = _state;
				}
				
				public bool CanLocateBlock()
				{
						return this.CanLocateBlock( this.guidePos );
				}
				
				public bool CanLocateBlock(Vector3 _pos)
				{
						string key = _pos.ToStringCodeRound();
						return this.blockGrid.Has(key) ? false : true;
				}
				
				public void AddBlock(GameObject _block)
				{
						string key = _block.transform.position.ToStringCodeRound();
						this.blockGrid[ key ] = _block;
				}
				
				public void RemoveBlock(GameObject _block)
				{
						string key = _block.transform.position.ToStringCodeRound();
						this.blockGrid.Remove(key);
				}
				
				public void SetCameraPos(Vector3 _pos)
				{
						this.cameraPos = _pos;
						
						var e = this.GetEvent<EPositionEvent>(this.positionEvents, MapBuilderEventType.CHANGE_CAMERA_POS);
						e.pos = _pos;
						this.DispatchEvent<EPositionEvent>(e);
				}
				
				public void SetGuidePos(Vector3 _pos)
				{
						this.guidePos = _pos;
						
						var e = this.GetEvent<EPositionEvent>(this.positionEvents, MapBuilderEventType.CHANGE_GUIDE_POS);
						e.pos = _pos;
						this.DispatchEvent<EPositionEvent>(e);
				}
				
				public void SetFloorY(int _y)
				{
						this.floorY = _y;
						
						var e = this.GetEvent<EPositionEvent>(this.positionEvents, MapBuilderEventType.CHANGE_FLOOR_POS);
						// The floor event carries the camera's x and z with the new height: camera
						// (3,0,5) and _y 2 give (3,2,5).
						e.pos = new Vector3(this.cameraPos.x, _y, this.cameraPos.z);
						this.DispatchEvent<EPositionEvent>(e);
						
						// Camera and guide are moved to the same height after the floor event has
						// finished, and each fires its own event; one already at that height is
						// left alone.
						if( this.cameraPos.y != this.floorY )
						{
								this.SetCameraPos( new Vector3(this.cameraPos.x, _y, this.cameraPos.z) );
						}
						
						if( this.guidePos.y != this.floorY )
						{
								this.SetGuidePos( new Vector3(this.guidePos.x, _y, this.guidePos.z) );
						}
				}
				
				public void SetSelectedBlock(string _res)
				{
						this.selectedBlock = _res;
						
						var e = this.GetEvent<EBlockEvent>(this.blockEvents, MapBuilderEventType.SELECT_BLOCK_RES);
						e.res = _res;
						this.DispatchEvent<EBlockEvent>(e);
				}
				
				public List<BuildHistory> GetBuildHistory()
				{
						List<BuildHistory> list = new List<BuildHistory>();
						// Walks newest to oldest and keeps only block-creation commands. canSelect
						// marks those still applied: with 5 entries and historyIdx 3, indices 0 to
						// 2 are true and 3 and 4 are false.
						for(int i = this.history.Count-1; i > -1; i--)
						{
								if( this.history[i] is CommandCreateBlock )
								{
										list.Add( new BuildHistory(i, this.history[i] as CommandCreateBlock, i < this.historyIdx) );
								}
						}
						return list;
				}
				
				//----------------------
				
				public void AddCommand(Command _command, bool _execute=true)
				{
						// A new command discards the undone tail: with 5 entries and historyIdx 3,
						// entries 3 and 4 are removed, the new one lands at index 3, and
						// historyIdx becomes 4.
						if( this.historyIdx < this.history.Count )
						{
								this.history.RemoveRange(this.historyIdx, this.history.Count-this.historyIdx);
						}
						this.history.Add(_command);
						historyIdx++;
						
						// Pass false to record an effect that was already applied; Undo still
						// rolls it back and Redo executes it.
						if( _execute )
						{
								_command.Execute();
						}
						
						var e = this.GetEvent<EHistoryEvent>(this.historyEvents, MapBuilderEventType.REBUILD_HISTORY);
						this.DispatchEvent<EHistoryEvent>(e);
						
						Debug.Log( string.Format("history={0} / curent={1}", this.history.Count, this.historyIdx) );
				}
				
				public void Undo()
				{
						if( this.historyIdx > 0 )
						{
								// The cursor steps back first, so the command rolled back is the
								// most recently applied one.
								this.historyIdx--;
								
								Command command = this.history[this.historyIdx];
								command.Rollback();
								
								var e = this.GetEvent<EHistoryEvent>(this.historyEvents, MapBuilderEventType.REBUILD_HISTORY);
								this.DispatchEvent<EHistoryEvent>(e);
						}
						
						Debug.Log( string.Format("history={0} / curent={1}", this.history.Count, this.historyIdx) );
				}
				
				public void Redo()
				{
						if( this.historyIdx < this.history.Count )
						{
								Command command = this.history[this.historyIdx];
								command.Execute();
								this.historyIdx++;
								
								var e = this.GetEvent<EHistoryEvent>(this.historyEvents, MapBuilderEventType.REBUILD_HISTORY);
								this.DispatchEvent<EHistoryEvent>(e);
						}
						
						Debug.Log( string.Format("history={0} / curent={1}", this.history.Count, this.historyIdx) );
				}

				//----------------------
				
				public void AddEventListener<T>(MapBuilderEventType _type, Action<T> _listener) where T : EventBase
				{
						this.ed.AddEventListener<T>(_type, _listener);
				}
				
				public void RemoveEventListener<T>(MapBuilderEventType _type, Action<T> _listener) where T : EventBase
				{
						this.ed.RemoveEventListener<T>(_type, _listener);
				}

				public void DispatchEvent<T>(T _e) where T : EventBase
				{
						this.ed.DispatchEvent<T>(_e);
				}
				
				/// <summary>
				/// Hands out a pooled event of type T tagged with the given code, and creates and
				/// stores a new one when every entry is busy. The dispatcher sets isUsing only
				/// while dispatching, so an event requested from inside a listener gets a separate
				/// object. Each pool receives only one event class from the setters here.
				/// </summary>
				private T GetEvent<T>(List<EventBase> _events, MapBuilderEventType _type) where T : EventBase, new()
				{
						T e = null;
						
						int idx = _events.FindIndex(
							(e1) =>
							{
									return e1.isUsing == false;
							}
						);
						if( idx == -1 )
						{
								e = new T();
								_events.Add(e);
						}
						else
						{
								e = _events[idx] as T;
						}
						e.type = _type;
						return e;
				}
		}
}
