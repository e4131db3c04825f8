/*
 * Turns text-encoded stage records into Unity scene objects. ParseMapData keeps the text before
 * the first '#' and splits it on '@' into trimmed records, and GetRoadPath returns the segment
 * after that '#'. The Is predicates classify a record by its prefix from Constants.STAGE_OBJ, and
 * the two Split methods partition records so callers can build them in separate passes. Each
 * Create method decodes one record through its StageObject type, places a prefab or empty object
 * under a named container below the track root, and stores its transform under the record's uid in
 * a caller-owned dictionary. That dictionary is the shared state: a record that names a parent uid
 * or target uids must be created after those uids are registered, because lookups use the indexer
 * and throw on a missing key, and CreateSign and CreateNpcSign skip the sign types that
 * CreateDelayedSign and CreateDelayedNpcSign resolve by uid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class BuilderUtil {

    /// <summary>
    /// Accepts either a key from Constants.PREFAB_KEY_TO_NAME or a full name: a known key is
    /// replaced by its mapped name, and anything else, including a name already in full form, comes
    /// back unchanged.
    /// </summary>
    public static string DecodePrefabName( string _name ) {
        return Constants.PREFAB_KEY_TO_NAME.Has( _name ) ? Constants.PREFAB_KEY_TO_NAME[ _name ] : _name;
    }

    /// <summary>
    /// Parsing is left entirely to the ToVector3 string extension, so the accepted text layout is
    /// whatever that extension reads.
    /// </summary>
    public static Vector3 DecodeRotation( string _v ) {
        return _v.ToVector3();
    }

    /// <summary>
    /// Takes the second '|'-separated field of a record as the prefab key, so "A|k|..." returns
    /// DecodePrefabName("k"). Text without any '|' has no index 1 and throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static string DecodePrefabNameFromData( string _data ) {
        return DecodePrefabName( _data.Split( new char[] { '|' } )[ 1 ] );
    }

    public static string[] ParseMapData( string _data ) {
        // Only the text before the first '#' is map data, and the rest is the road path that
        // GetRoadPath reads. For "a@ b @@#p" the split yields "a", " b ", "" and "" before
        // filtering.
        string[] strings = _data.IndexOf( "#" ) > -1 ? _data.Split( new char[] { '#' } )[ 0 ].Split( new char[] { '@' } ) : _data.Split( new char[] { '@' } );
        List<string> stringList = new List<string>();
        for ( int index = 0; index < strings.Length; ++index ) {
            string s = strings[ index ].Trim();
            // Blank entries are dropped after trimming, so doubled or trailing '@' separators and
            // whitespace between records never produce empty records, and the example above ends
            // as ["a", "b"].
            if ( !string.IsNullOrEmpty( s ) ) {
                stringList.Add( s );
            }
        }
        return stringList.ToArray();
    }

    public static string GetRoadPath( string _data ) {
        // Without a '#' there is no road path and the empty string is returned. Null input is also
        // treated as having no path.
        if ( !string.IsNullOrEmpty( _data ) && -1 < _data.IndexOf( "#" ) ) {
            string[] data = _data.Split( new char[] { '#' } );
            // The '#' check above guarantees that index 1 exists. With more than one '#', only the
            // text between the first and second is returned, so "m#p1@p2#x" gives "p1@p2".
            return string.IsNullOrEmpty( data[ 1 ] ) ? string.Empty : data[ 1 ];
        }
        return string.Empty;
    }

    /// <summary>
    /// Each predicate is a plain prefix test against one Constants.STAGE_OBJ entry, so a record is
    /// classified only by how it begins. When one entry's value starts with another's, a record can
    /// satisfy several predicates and the first one tested wins, which makes the order of chained
    /// tests such as those in IsOnMovingHolder significant.
    /// </summary>
    public static bool IsCollider( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "COLLIDER" ] );
    }

    public static bool IsMovingHolder( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "MOVING_HOLDER" ] );
    }

    public static bool IsRoad( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "ROAD" ] );
    }

    public static bool IsSlope( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "SLOPE" ] );
    }

    public static bool IsMap( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "MAP" ] );
    }

    public static bool IsMoving( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "MOVING" ] );
    }

    public static bool IsDeco( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "DECO" ] );
    }

    public static bool IsCoin( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "COIN" ] );
    }

    public static bool IsScore( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "SCORE" ] );
    }

    public static bool IsBattery( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "BATTERY" ] );
    }

    public static bool IsFieldItem( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "FIELD_ITEM" ] );
    }

    public static bool IsGimmick( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "GIMMICK" ] );
    }

    public static bool IsObstacle( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "OBSTACLE" ] );
    }

    public static bool IsBoss( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "BOSS" ] );
    }

    /// <summary>
    /// Uses the OBSTACLE_SIGN entry. IsOnMovingHolder decodes records matched by this test as
    /// StageObjectNpcSign.
    /// </summary>
    public static bool IsNpcSign( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "OBSTACLE_SIGN" ] );
    }

    public static bool IsSign( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "SIGN" ] );
    }

    /// <summary>
    /// Matches the DYNAMIC_SHADOW entry, and SplitShadowData uses it to separate shadow records
    /// from all others.
    /// </summary>
    public static bool IsShadow( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "DYNAMIC_SHADOW" ] );
    }

    public static bool IsMapLoc( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "MAP_LOC" ] );
    }

    public static bool IsContainer( string _data ) {
        return _data.StartsWith( Constants.STAGE_OBJ[ "CONTAINER" ] );
    }

    /**
    * wAmount|wType|weather|lapCount|bgmName
    */
    public static Transform CreateTrack( string _data, bool _forGame = true ) {
        // The game branch reads fields 2, 3, 4 and 6 of the '|' split, so a game record needs at
        // least seven fields. Fields 0, 1 and 5 are not read here, and a non-game call reads no
        // fields at all.
        string[] track = _data.Split( '|' );
        // The root is looked up by name first through GetBaseTransform, so a later call with the
        // same flag returns the existing "_Track", or "_Track_TMP" when _forGame is false, instead
        // of creating a second root.
        Transform transform = GetBaseTransform( "_Track" + ( _forGame ? string.Empty : "_TMP" ) );
        if ( _forGame ) {
            // Only a game track gets a StageSetting, and the temporary track stays a bare root.
            // Enum.Parse below throws ArgumentException when field 2 is not a TYPE_WEATHER member
            // name, and int.Parse throws FormatException on a non-numeric lap count.
            StageSetting stageSetting = transform.gameObject.AddComponent<StageSetting>();
            stageSetting.weather = ( TYPE_WEATHER )Enum.Parse( typeof( TYPE_WEATHER ), track[ 2 ] );
            stageSetting.lapCount = int.Parse( track[ 3 ] );
            stageSetting.bgmName = track[ 4 ];

            // The ambient type is stored as a number and cast straight to AMBIENT_SOUND_TYPE, so
            // any integer is accepted, whether or not it is a named member.
            stageSetting.ambientSoundType = ( AMBIENT_SOUND_TYPE )( int.Parse( track[ 6 ] ) );
        }
        return transform;
    }

    public static GameObject CreateBg( string _data, Transform _track ) {
        string[] strings = _data.Split('|');
        // Returns null when the record has no second field. Field 1 names the background for
        // PrefabUtil.GetGameBg, field 2 is an optional position that defaults to the origin, and
        // the rotation is always zero. The empty name leaves the instance with Unity's default
        // clone name.
        return strings.Length > 1 ? CreateBlock( string.Empty, _track, PrefabUtil.GetGameBg(strings[1]), strings.Length > 2 ? strings[2].ToVector3() : Vector3.zero, Vector3.zero) : null;
    }

    /**
     * n(이름),center,pos,size
     */
    public static void CreateCollider( string _data, Transform _track ) {
        // Colliders are built as empty objects rather than prefabs: the decoded name, pose, center
        // and size become a BoxCollider under the "_Colliders" container on the RoadAndCollider
        // layer. The transform is never written to the uid dictionary, so a collider's uid cannot
        // be used as a parent or target by other records.
        StageObjectCollider stageObjectCollider = StageObjectCollider.Decode( _data );
        Transform baseTransform = GetBaseTransform( "_Colliders", _track );
        GameObject block = CreateBlock( stageObjectCollider.name, baseTransform, stageObjectCollider.pos, stageObjectCollider.rot);
        block.layer = LayerMask.NameToLayer( "RoadAndCollider" );
        BoxCollider boxCollider = block.AddComponent<BoxCollider>();
        boxCollider.center = stageObjectCollider.center;
        boxCollider.size = stageObjectCollider.size;
    }

    /**
     * n(이름),routes,tmpTrans,isPlatform
     */
    public static void CreateMovingHolder( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys, bool _isGame ) {
        // _isGame is passed to StageObjectMovingHolder.Decode as well as deciding below whether a
        // MovingBlock is attached.
        StageObjectMovingHolder stageObjectMovingHolder = StageObjectMovingHolder.Decode( _data, _isGame );
        Transform baseTransform = GetBaseTransform( "_Moving", _track );
        GameObject block = CreateBlock( stageObjectMovingHolder.name, baseTransform, stageObjectMovingHolder.pos, stageObjectMovingHolder.rot);
        // This tag is the marker the rest of the class reads: CreateRoad, CreateSlope and
        // CreateMoving tag a block "moving" when its direct parent carries it, and
        // IsOnMovingHolder sorts records by it. The holder itself is an empty object, not a
        // prefab.
        block.tag = "moving_holder";
        Transform transform = block.transform;
        // Only the game gets a MovingBlock with the decoded routes and play flags. Otherwise the
        // holder is a static empty object that still accepts children.
        if ( _isGame ) {
            MovingBlock movingBlock = block.AddComponent<MovingBlock>();
            movingBlock.isPlatform = stageObjectMovingHolder.isPlatform;
            movingBlock.yoyoInverse = stageObjectMovingHolder.yoyoInverse;
            movingBlock.playOnce = stageObjectMovingHolder.playOnce;
            movingBlock.routes = stageObjectMovingHolder.routes;
        }
        // This write has no null check, unlike the other creators, so this method requires a
        // dictionary. Holders must be registered before any record that uses their uid as parent
        // is built.
        _transformRevKeys[ stageObjectMovingHolder.uid ] = transform;
    }

    /**
     * n(이름),faces,parent
     */
    public static void CreateRoad( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys, bool _shadow ) {
        StageObjectRoad stageObjectRoad = StageObjectRoad.Decode( _data );
        Transform baseTransform = GetBaseTransform( "_Road", _track );
        // The decoded name serves both as the object name and, through
        // PrefabUtil.GetStagePrefabPath, as the prefab to instantiate.
        GameObject block = CreateBlock( stageObjectRoad.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectRoad.name ), stageObjectRoad.pos, stageObjectRoad.rot);
        Transform blockTransform = block.transform;
        // The prefab root must carry a Collider, because it is switched from useCollider without a
        // null test.
        blockTransform.GetComponent<Collider>().enabled = stageObjectRoad.useCollider;

        // faces is a mask of at least four characters in the order F, R, B, L, where '1' keeps
        // that child face and any other character destroys it, so "1010" keeps F and B and removes
        // R and L. An empty or null mask skips this block and leaves every face in place.
        if ( !string.IsNullOrEmpty( stageObjectRoad.faces ) ) {
            SetBlockFaceActive( blockTransform, "F", stageObjectRoad.faces.Substring( 0, 1 ) == "1" );
            SetBlockFaceActive( blockTransform, "R", stageObjectRoad.faces.Substring( 1, 1 ) == "1" );
            SetBlockFaceActive( blockTransform, "B", stageObjectRoad.faces.Substring( 2, 1 ) == "1" );
            SetBlockFaceActive( blockTransform, "L", stageObjectRoad.faces.Substring( 3, 1 ) == "1" );
        }

        // With a null dictionary the block is neither registered nor reparented, and it stays
        // under "_Road".
        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectRoad.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectRoad.parentUid ) ) {
                // The parent must already be registered, or the indexer throws
                // KeyNotFoundException. Assigning Transform.parent keeps the world pose, so the
                // decoded position remains a world position after reparenting.
                blockTransform.parent = _transformRevKeys[ stageObjectRoad.parentUid ];

                // Only the direct parent is tested, so a road two levels below a holder is not
                // tagged.
                if ( _transformRevKeys[ stageObjectRoad.parentUid ].tag == "moving_holder" ) {
                    blockTransform.tag = "moving";
                }
            }
        }
    }

    /// <summary>
    /// Finds the record's parent uid by decoding the record with the type its prefix selects, then
    /// reports whether that parent, if present in _parents, is tagged "moving_holder". Types not
    /// listed here, such as colliders, holders, shadows, map locations and containers, keep an
    /// empty parent uid and return false unless _parents holds an empty-string key.
    /// </summary>
    private static bool IsOnMovingHolder( string _mapData, Dictionary<string, Transform> _parents ) {
        string parentUid = string.Empty;

        if ( BuilderUtil.IsRoad( _mapData ) ) {
            StageObjectRoad stageObjectRoad = StageObjectRoad.Decode( _mapData );
            parentUid = stageObjectRoad.parentUid;
        }
        else if ( BuilderUtil.IsSlope( _mapData ) ) {
            StageObjectSlope stageObjectSlope = StageObjectSlope.Decode( _mapData );
            parentUid = stageObjectSlope.parentUid;
        }
        else if ( BuilderUtil.IsMap( _mapData ) ) {
            StageObjectMap stageObjectMap = StageObjectMap.Decode( _mapData );
            parentUid = stageObjectMap.parentUid;
        }
        else if ( BuilderUtil.IsMoving( _mapData ) ) {
            StageObjectMoving stageObjectMoving = StageObjectMoving.Decode( _mapData );
            parentUid = stageObjectMoving.parentUid;
        }
        else if ( BuilderUtil.IsDeco( _mapData ) ) {
            StageObjectDeco stageObjectDeco = StageObjectDeco.Decode( _mapData );
            parentUid = stageObjectDeco.parentUid;
        }
        else if ( BuilderUtil.IsCoin( _mapData ) ) {
            StageObjectCoin stageObjectCoin = StageObjectCoin.Decode( _mapData );
            parentUid = stageObjectCoin.parentUid;
        }
        else if ( BuilderUtil.IsScore( _mapData ) ) {
            StageObjectScore stageObjectScore = StageObjectScore.Decode( _mapData );
            parentUid = stageObjectScore.parentUid;
        }
        else if ( BuilderUtil.IsBattery( _mapData ) ) {
            StageObjectBattery stageObjectBattery = StageObjectBattery.Decode( _mapData );
            parentUid = stageObjectBattery.parentUid;
        }
        else if ( BuilderUtil.IsFieldItem( _mapData ) ) {
            StageObjectFieldItem stageObjectFieldItem = StageObjectFieldItem.Decode( _mapData );
            parentUid = stageObjectFieldItem.parentUid;
        }
        else if ( BuilderUtil.IsGimmick( _mapData ) ) {
            StageObjectGimmick stageObjectGimmick = StageObjectGimmick.Decode( _mapData );
            parentUid = stageObjectGimmick.parentUid;
        }
        else if ( BuilderUtil.IsObstacle( _mapData ) ) {
            StageObjectObstacle stageObjectObstacle = StageObjectObstacle.Decode( _mapData );
            parentUid = stageObjectObstacle.parentUid;
        }
        else if ( BuilderUtil.IsBoss( _mapData ) ) {
            StageObjectBoss stageObjectBoss = StageObjectBoss.Decode( _mapData );
            parentUid = stageObjectBoss.parentUid;
        }
        else if ( BuilderUtil.IsNpcSign( _mapData ) ) {
            StageObjectNpcSign stageObjectNpcSign = StageObjectNpcSign.Decode( _mapData );
            parentUid = stageObjectNpcSign.parentUid;
        }
        else if ( BuilderUtil.IsSign( _mapData ) ) {
            StageObjectSign stageObjectSign = StageObjectSign.Decode( _mapData );
            parentUid = stageObjectSign.parentUid;
        }

        // A decoded parentUid can be null, and Dictionary.ContainsKey throws on a null key, so the
        // null test has to come first. A parent not yet in _parents counts as not moving, so
        // holders must be registered before this check can detect anything.
        if ( parentUid != null && _parents.ContainsKey( parentUid ) ) {
            return _parents[ parentUid ].CompareTag( "moving_holder" );
        }

        return false;
    }

    /// <summary>
    /// Splits records into shadow and non-shadow lists using IsShadow, keeping their relative
    /// order. Both out lists are newly created on each call and are empty for an empty input.
    /// </summary>
    public static void SplitShadowData( string[] _mapDataList, out List<string> _noShadowDatas, out List<string> _shadowDatas ) {
        _noShadowDatas = new List<string>();
        _shadowDatas = new List<string>();

        for ( int index = 0; index < _mapDataList.Length; ++index ) {
            if ( BuilderUtil.IsShadow( _mapDataList[ index ] ) ) {
                _shadowDatas.Add( _mapDataList[ index ] );
            }
            else {
                _noShadowDatas.Add( _mapDataList[ index ] );
            }
        }
    }

    /// <summary>
    /// Partitions records by IsOnMovingHolder and keeps their order. _parents has to hold the
    /// moving holders already created when this runs, and with an empty dictionary every record
    /// lands in _noMovingData. Because only direct parents are checked, a record whose parent is
    /// itself a child of a holder also goes to _noMovingData.
    /// </summary>
    public static void SplitDataBetweenNoMovingAndMoving( List<string> _mapDataList, Dictionary<string, Transform> _parents, out List<string> _noMovingData, out List<string> _movingData ) {
        _noMovingData = new List<string>();
        _movingData = new List<string>();

        for ( int index = 0; index < _mapDataList.Count; ++index ) {
            if ( BuilderUtil.IsOnMovingHolder( _mapDataList[ index ], _parents ) ) {
                _movingData.Add( _mapDataList[ index ] );
            }
            else {
                _noMovingData.Add( _mapDataList[ index ] );
            }
        }
    }

    /// <summary>
    /// Transform.Find with a plain name looks only at direct children, so a deeper face is ignored,
    /// and a missing face is not an error. Object.Destroy is deferred until the end of the current
    /// frame, so a removed face still exists for the rest of this frame. Returns the kept child, or
    /// null when the face is missing or removed.
    /// </summary>
    private static Transform SetBlockFaceActive( Transform _block, string _face, bool _enabled ) {
        Transform child = _block.Find( _face );
        if ( child == null ) {
            return null;
        }

        if ( !_enabled ) {
            UnityEngine.Object.Destroy( child.gameObject );
            return null;
        }

        return child;
    }

    /**
    * n(이름),faces
    */
    public static void CreateSlope( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys, bool _shadow ) {
        // Places and parents a slope the same way CreateRoad handles a road, including the
        // "moving" tag under a holder and the shared "_Road" container, but with no face trimming
        // and no collider toggle.
        StageObjectSlope stageObjectSlope = StageObjectSlope.Decode( _data );
        Transform baseTransform = GetBaseTransform( "_Road", _track );
        GameObject block = CreateBlock( stageObjectSlope.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectSlope.name ), stageObjectSlope.pos, stageObjectSlope.rot);
        Transform blockTransform = block.transform;
        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectSlope.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectSlope.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectSlope.parentUid ];

                if ( _transformRevKeys[ stageObjectSlope.parentUid ].tag == "moving_holder" ) {
                    blockTransform.tag = "moving";
                }
            }
        }
    }

    /**
    * n(이름),faces
    */
    public static void CreateMap( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        // Unlike CreateRoad, the face mask is applied unconditionally and has a fifth character
        // for T, so faces must be at least five characters long; a shorter or null mask throws. A
        // map block under a moving holder is parented but not tagged "moving".
        StageObjectMap stageObjectMap = StageObjectMap.Decode( _data );
        Transform baseTransform = GetBaseTransform( "_Map", _track );
        GameObject block = CreateBlock( stageObjectMap.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectMap.name ), stageObjectMap.pos, stageObjectMap.rot);
        Transform blockTransform = block.transform;
        // As with roads, the prefab root must have a Collider.
        blockTransform.GetComponent<Collider>().enabled = stageObjectMap.useCollider;

        SetBlockFaceActive( blockTransform, "F", stageObjectMap.faces.Substring( 0, 1 ) == "1" );
        SetBlockFaceActive( blockTransform, "R", stageObjectMap.faces.Substring( 1, 1 ) == "1" );
        SetBlockFaceActive( blockTransform, "B", stageObjectMap.faces.Substring( 2, 1 ) == "1" );
        SetBlockFaceActive( blockTransform, "L", stageObjectMap.faces.Substring( 3, 1 ) == "1" );
        SetBlockFaceActive( blockTransform, "T", stageObjectMap.faces.Substring( 4, 1 ) == "1" );

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectMap.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectMap.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectMap.parentUid ];
            }
        }
    }

    /**
    * n(이름),parent
    */
    public static void CreateMoving( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        // Places a block under the "_Moving" container, which it shares with holders. It is tagged
        // "moving" only when its direct parent is a holder.
        StageObjectMoving stageObjectMoving = StageObjectMoving.Decode( _data );
        Transform baseTransform = GetBaseTransform( "_Moving", _track );
        GameObject block = CreateBlock( stageObjectMoving.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectMoving.name ), stageObjectMoving.pos, stageObjectMoving.rot);
        Transform blockTransform = block.transform;
        // blockTransform.name is the decoded name set by CreateBlock, or the clone name when that
        // is empty. Ground prefabs matched by that name go on the RoadAndCollider layer, the same
        // layer CreateCollider uses.
        if ( PrefabUtil.IsGroundPrefab( blockTransform.name ) ) {
            block.layer = LayerMask.NameToLayer( "RoadAndCollider" );
        }

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectMoving.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectMoving.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectMoving.parentUid ];

                if ( _transformRevKeys[ stageObjectMoving.parentUid ].tag == "moving_holder" ) {
                    blockTransform.tag = "moving";
                }
            }
        }
    }

    /**
    * n(이름),parent
    */
    public static GameObject CreateDeco( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        // The only creator of this shape that returns the GameObject itself. Placement and
        // parenting match the other creators, with "_Deco" as the container.
        StageObjectDeco stageObjectDeco = StageObjectDeco.Decode( _data);
        Transform baseTransform = GetBaseTransform( "_Deco", _track );
        GameObject block = CreateBlock( stageObjectDeco.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectDeco.name ), stageObjectDeco.pos, stageObjectDeco.rot);
        Transform blockTransform = block.transform;

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectDeco.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectDeco.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectDeco.parentUid ];
            }
        }

        return block;
    }

    public static ItemBase CreateCoin( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        // In race replay no coin is built and null is returned. Nothing is registered either, so
        // in that mode a coin's uid cannot serve as a parent for later records.
        if ( Game.gameMode == TYPE_GAME_MODE.raceReplay ) {
            return null;
        }

        StageObjectCoin stageObjectItem = StageObjectCoin.Decode( _data );
        Transform baseTransform = GetBaseTransform( "_Item", _track );
        GameObject block = CreateBlock( stageObjectItem.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectItem.name ), stageObjectItem.pos, stageObjectItem.rot);
        Transform blockTransform = block.transform;

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectItem.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectItem.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectItem.parentUid ];
            }
        }

        // Returns the ItemBase on the prefab root, or null if the prefab has none.
        return block.GetComponent<ItemBase>();
    }

    public static ItemBase CreateScore( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        // Follows the same flow as CreateCoin, including the replay early return and the shared
        // "_Item" container.
        if ( Game.gameMode == TYPE_GAME_MODE.raceReplay ) {
            return null;
        }

        StageObjectScore stageObjectItem = StageObjectScore.Decode( _data );
        Transform baseTransform = GetBaseTransform( "_Item", _track );
        GameObject block = CreateBlock( stageObjectItem.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectItem.name ), stageObjectItem.pos, stageObjectItem.rot);
        Transform blockTransform = block.transform;

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectItem.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectItem.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectItem.parentUid ];
            }
        }
        return block.GetComponent<ItemBase>();
    }

    public static ItemBase CreateBattery( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        // Follows the same flow as CreateCoin. Because the replay check comes before CreateBlock,
        // replay builds place no battery at all.
        if ( Game.gameMode == TYPE_GAME_MODE.raceReplay ) {
            return null;
        }

        StageObjectBattery stageObjectItem = StageObjectBattery.Decode( _data );
        Transform baseTransform = GetBaseTransform( "_Item", _track );
        GameObject block = CreateBlock( stageObjectItem.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectItem.name ), stageObjectItem.pos, stageObjectItem.rot);
        Transform blockTransform = block.transform;

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectItem.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectItem.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectItem.parentUid ];
            }
        }
        return block.GetComponent<ItemBase>();
    }

    /**
    * type(R|D|J|H|M) (type:R=랜덤|D=데미지|J=점프|H=체력|M=전환(S|L))
    */
    public static ItemBase CreateFieldItem( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        // Like the other items, a field item is skipped entirely in race replay.
        if ( Game.gameMode == TYPE_GAME_MODE.raceReplay ) {
            return null;
        }

        StageObjectFieldItem stageObjectItem = StageObjectFieldItem.Decode( _data );
        Transform baseTransform = GetBaseTransform( "_Item", _track );
        GameObject block = CreateBlock( stageObjectItem.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectItem.name ), stageObjectItem.pos, stageObjectItem.rot);
        Transform blockTransform = block.transform;

        // info is parsed only when the prefab root has a FieldItemRandomBox. In that case it must
        // be a decimal integer, or int.Parse throws, and the number is cast directly to
        // TYPE_RANDOM_ITEM.
        if ( !string.IsNullOrEmpty( stageObjectItem.info ) ) {
            FieldItemRandomBox fieldItemRandomBox = blockTransform.GetComponent<FieldItemRandomBox>();

            if ( fieldItemRandomBox != null ) {
                fieldItemRandomBox.randomType = ( TYPE_RANDOM_ITEM )int.Parse( stageObjectItem.info );
            }
        }

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectItem.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectItem.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectItem.parentUid ];
            }
        }
        return block.GetComponent<ItemBase>();
    }

    /**
    * n(이름),parent
    */
    public static void CreateGimmick( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        StageObjectGimmick stageObjectGimmick = StageObjectGimmick.Decode( _data);
        Transform baseTransform = GetBaseTransform( "_Gimmick", _track );
        GameObject block = CreateBlock( stageObjectGimmick.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectGimmick.name ), stageObjectGimmick.pos, stageObjectGimmick.rot);
        Transform blockTransform = block.transform;

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectGimmick.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectGimmick.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectGimmick.parentUid ];
            }
        }
    }

    /**
    * n(이름),parent,wp
    */
    public static void CreateObstacle( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        StageObjectObstacle stageObjectObstacle = StageObjectObstacle.Decode( _data);
        Transform baseTransform = GetBaseTransform( "_Obstacle", _track );
        GameObject block = CreateBlock( stageObjectObstacle.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectObstacle.name ), stageObjectObstacle.pos, stageObjectObstacle.rot);
        Transform blockTransform = block.transform;

        // The Obstacle component may sit on the root or on a descendant, and the root is checked
        // first. When wpParam has 6 or 11 entries an Obstacle must be found, since its GameObject
        // receives the movement component.
        Obstacle obstacle = block.GetComponent<Obstacle>();
        if ( obstacle == null ) {
            obstacle = block.GetComponentInChildren<Obstacle>();
        }

        // The length of wpParam selects the behaviour: exactly 6 entries configure a WaypointPath,
        // exactly 11 configure an ObstacleMovingFollow, and any other length adds neither. A
        // component already on the prefab is reused and overwritten rather than duplicated.
        if ( !stageObjectObstacle.wpParam.IsNullOrEmpty() && stageObjectObstacle.wpParam.Length == 6 ) {
            WaypointPath waypointPath = obstacle.gameObject.GetComponent<WaypointPath>();
            if ( waypointPath == null ) {
                waypointPath = obstacle.gameObject.AddComponent<WaypointPath>();
            }
            // Layout for 6 entries: relative flag, closed flag, DOTween PathType name, loop count,
            // DOTween LoopType name, duration. For ["1","0","CatmullRom","2","Yoyo","3.5"] the
            // path is relative, not closed, Catmull-Rom, loopCount 2, Yoyo, duration 3.5. The
            // points come from the decoded wpPoints, not from wpParam.
            waypointPath.isRelative = stageObjectObstacle.wpParam[ 0 ] == "1";
            waypointPath.isClosed = stageObjectObstacle.wpParam[ 1 ] == "1";
            waypointPath.pathType = ( DG.Tweening.PathType )Enum.Parse( typeof( DG.Tweening.PathType ), stageObjectObstacle.wpParam[ 2 ] );
            waypointPath.loopCount = int.Parse( stageObjectObstacle.wpParam[ 3 ] );
            waypointPath.loopType = ( DG.Tweening.LoopType )Enum.Parse( typeof( DG.Tweening.LoopType ), stageObjectObstacle.wpParam[ 4 ] );
            waypointPath.duration = float.Parse( stageObjectObstacle.wpParam[ 5 ] );
            waypointPath.points = stageObjectObstacle.wpPoints;
        }

        if ( !stageObjectObstacle.wpParam.IsNullOrEmpty() && stageObjectObstacle.wpParam.Length == 11 ) {
            ObstacleMovingFollow obstacleMovingFollow = obstacle.gameObject.GetComponent<ObstacleMovingFollow>();
            if ( obstacleMovingFollow == null ) {
                obstacleMovingFollow = obstacle.gameObject.AddComponent<ObstacleMovingFollow>();
            }
            // Layout for 11 entries: berserk flag, actionFailCount, then berserk probability, time
            // scale and duration, lazy flag, then lazy distance, probability, time scale, duration
            // and delay. Flags are true only for the exact text "1", and the numbers go through
            // int.Parse or float.Parse, which throw on bad text.
            obstacleMovingFollow.useBerserk = stageObjectObstacle.wpParam[ 0 ] == "1";
            obstacleMovingFollow.actionFailCount = int.Parse( stageObjectObstacle.wpParam[ 1 ] );
            obstacleMovingFollow.berserkProb = float.Parse( stageObjectObstacle.wpParam[ 2 ] );
            obstacleMovingFollow.berserkTimeScale = float.Parse( stageObjectObstacle.wpParam[ 3 ] );
            obstacleMovingFollow.berserkDuration = float.Parse( stageObjectObstacle.wpParam[ 4 ] );
            obstacleMovingFollow.useLazy = stageObjectObstacle.wpParam[ 5 ] == "1";
            obstacleMovingFollow.lazyDistance = float.Parse( stageObjectObstacle.wpParam[ 6 ] );
            obstacleMovingFollow.lazyProb = float.Parse( stageObjectObstacle.wpParam[ 7 ] );
            obstacleMovingFollow.lazyTimeScale = float.Parse( stageObjectObstacle.wpParam[ 8 ] );
            obstacleMovingFollow.lazyDuration = float.Parse( stageObjectObstacle.wpParam[ 9 ] );
            obstacleMovingFollow.lazyDelay = float.Parse( stageObjectObstacle.wpParam[ 10 ] );
        }

        // Registration happens after the component setup, so a failed parse above leaves the
        // obstacle placed under "_Obstacle" but not registered.
        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectObstacle.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectObstacle.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectObstacle.parentUid ];
            }
        }
    }

    public static void CreateBoss( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        // Bosses share the "_Obstacle" container with obstacles.
        StageObjectBoss stageObjectBoss = StageObjectBoss.Decode( _data );
        Transform baseTransform = GetBaseTransform( "_Obstacle", _track );
        GameObject block = CreateBlock( stageObjectBoss.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectBoss.name ), stageObjectBoss.pos, stageObjectBoss.rot);
        Transform blockTransform = block.transform;

        // info lists uids of blocks that were already built. Each uid is looked up in order, and
        // the transforms become the targets of the ObstacleSpawnTargets, so ["u1","u2"] yields two
        // targets in that order. The dictionary is read here before the null test below, so it
        // must be non-null and every listed uid must be registered.
        List<Transform> lights = new List<Transform>();
        for ( int index = 0; index < stageObjectBoss.info.Length; index++ ) {
            lights.Add( _transformRevKeys[ stageObjectBoss.info[ index ] ] );
        }

        // The boss prefab root must carry ObstacleSpawnTargets. An empty info gives an empty
        // target array.
        ObstacleSpawnTargets obstacleSpawnTargets = block.GetComponent<ObstacleSpawnTargets>();
        obstacleSpawnTargets.targets = lights.ToArray();

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectBoss.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectBoss.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectBoss.parentUid ];
            }
        }
    }

    /**
    * type(T|P) (type:T=회전신호판(x+,x-,z+,z-)|P=일시정지신호판(대기시간)
    */
    public static NpcSignBase CreateNpcSign( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        // info[0] is the type code and must exist. The remaining entries depend on that code.
        StageObjectNpcSign stageObjectNpcSign = StageObjectNpcSign.Decode( _data);

        /**
         * 워프점프, 워프랜덤점프는 특정 시간 뒤에 워프시킨다.
         * ObstacleSign을 통해 애니메이션, 사운드, 이펙트를 재생, csv 순서에 의존하기 때문에 CreateDelayedNpcSign으로 옮겼다.
         */
        if ( stageObjectNpcSign.info[0] == "JS" || stageObjectNpcSign.info[0] == "JR" ) {
            // For the two jump types the caller gets null, and nothing is placed or registered
            // here, so their uids are not available to other records until CreateDelayedNpcSign
            // builds them.
            return null;
        }

        Transform baseTransform = GetBaseTransform( "_NpcSign", _track );
        GameObject block = CreateBlock( stageObjectNpcSign.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectNpcSign.name ), stageObjectNpcSign.pos, stageObjectNpcSign.rot);
        Transform blockTransform = block.transform;

        /**
         * TC, P
         */
        if ( stageObjectNpcSign.info[0] == "TC" ) {
            // TC reads four direction flags from info[1] to info[4], each true only for "1". The
            // prefab root must carry NpcSignTurnCross.
            NpcSignTurnCross npcSignTurnCross = blockTransform.GetComponent<NpcSignTurnCross>();
            npcSignTurnCross.xPlus = stageObjectNpcSign.info[ 1 ] == "1";
            npcSignTurnCross.xMinus = stageObjectNpcSign.info[ 2 ] == "1";
            npcSignTurnCross.zPlus = stageObjectNpcSign.info[ 3 ] == "1";
            npcSignTurnCross.zMinus = stageObjectNpcSign.info[ 4 ] == "1";
        }
        else if ( stageObjectNpcSign.info[ 0 ] == "P" ) {
            // P reads waitTime, useRandomPosition, radius, useRandom and randomP from info[1] to
            // info[5], so it needs six entries; ["P","1.5","1","2","0","0.3"] gives waitTime 1.5,
            // a random position within radius 2, useRandom off and randomP 0.3. Any other type
            // code is placed without configuration.
            NpcSignPause npcSignPause = blockTransform.GetComponent<NpcSignPause>();
            npcSignPause.waitTime = float.Parse( stageObjectNpcSign.info[ 1 ] );
            npcSignPause.useRandomPosition = stageObjectNpcSign.info[ 2 ] == "1";
            npcSignPause.radius = float.Parse( stageObjectNpcSign.info[ 3 ] );
            npcSignPause.useRandom = stageObjectNpcSign.info[ 4 ] == "1";
            npcSignPause.randomP = float.Parse( stageObjectNpcSign.info[ 5 ] );
        }

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectNpcSign.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectNpcSign.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectNpcSign.parentUid ];
            }
        }

        // Returns the NpcSignBase on the prefab root, or null if it has none.
        return block.GetComponent<NpcSignBase>();
    }

    /// <summary>
    /// The result tells the caller whether the record was dealt with now: false means it is one of
    /// the deferred types and must later go through CreateDelayedSign, and true means it was either
    /// built or deliberately skipped. _signStartTransform is non-null only for an "S" sign.
    /// </summary>
    public static bool CreateSign( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys, out Transform _signStartTransform ) {
        _signStartTransform = null;
        StageObjectSign stageObjectSign = StageObjectSign.Decode( _data);

        /**
         * 워프, 신호판 연쇄, 이벤트 연쇄 - 생성시 바로 발동시키느냐, timer나 replay 발동 후 출현시키느냐에 따라 나뉜다
         */
        if ( stageObjectSign.info[ 0 ] == "JS" || stageObjectSign.info[ 0 ] == "AS" || stageObjectSign.info[ 0 ] == "SS" || stageObjectSign.info[ 0 ] == "ST" ) {
            // Returning false here leaves nothing created and nothing registered for this uid.
            return false;
        }
        else if ( Game.gameMode == TYPE_GAME_MODE.adventure || Game.gameMode == TYPE_GAME_MODE.adventureBoss ) {
            // In adventure modes the four tutorial-style types GT, AT, MT and BA are skipped with
            // a true result when G.stageId is not above G.ME.finalClearedStageId. With
            // finalClearedStageId 5, stage 3 builds none of them and stage 6 builds them. Other
            // types and other modes continue below.
            if ( G.stageId <= G.ME.finalClearedStageId ) {
                if ( stageObjectSign.info[ 0 ] == "GT" || stageObjectSign.info[ 0 ] == "AT" || stageObjectSign.info[ 0 ] == "MT" || stageObjectSign.info[ 0 ] == "BA" ) {
                    return true;
                }
            }
        }

        // Signs built here go under the "_Sign" container unless a branch below moves them.
        Transform baseTransform = GetBaseTransform( "_Sign", _track );
        GameObject block = CreateBlock( stageObjectSign.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectSign.name ), stageObjectSign.pos, stageObjectSign.rot);
        Transform blockTransform = block.transform;

        /**
         * (S|GT|AT|MT|BA)
         */
        if ( stageObjectSign.info[0] == "S" ) {
            // S marks the start sign, which is handed back through the out parameter and is
            // otherwise an ordinary block.
            _signStartTransform = blockTransform;
        }

        // The tutorial types are moved under a "_Tutorial" container below the track and
        // configured from info. GT reads an integer index from info[1], while AT, MT and BA pass
        // the whole info array to their component's Init, and each type needs its component on the
        // prefab root.
        if ( stageObjectSign.info[ 0 ] == "GT" ) {
            blockTransform.parent = BuilderUtil.GetBaseTransform( "_Tutorial", _track );
            blockTransform.GetComponent<SignTutorial>().tutorialIdx = int.Parse( stageObjectSign.info[ 1 ] );
        }

        if ( stageObjectSign.info[ 0 ] == "AT" ) {
            blockTransform.parent = BuilderUtil.GetBaseTransform( "_Tutorial", _track );
            blockTransform.GetComponent<SignTutorial2>().Init( stageObjectSign.info );
        }

        if ( stageObjectSign.info[ 0 ] == "MT" ) {
            blockTransform.parent = BuilderUtil.GetBaseTransform( "_Tutorial", _track );
            blockTransform.GetComponent<SignTutorialMessage>().Init( stageObjectSign.info );
        }

        if ( stageObjectSign.info[ 0 ] == "BA" ) {
            blockTransform.parent = BuilderUtil.GetBaseTransform( "_Tutorial", _track );
            blockTransform.GetComponent<SignBlockAction>().Init( stageObjectSign.info );
        }

        // A parent uid overrides the "_Tutorial" placement above, because the later parent
        // assignment wins.
        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectSign.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectSign.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectSign.parentUid ];
            }
        }

        return true;
    }

    /**
     * type(JS|JR), t(jump to){0,n}
     */
    public static void CreateDelayedNpcSign( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        // Builds the JS and JR types that CreateNpcSign skips. Their target uids must be
        // registered before this call, since each one is looked up with the dictionary indexer
        // ahead of the null test below.
        StageObjectNpcSign stageObjectNpcSign = StageObjectNpcSign.Decode( _data);
        Transform baseTransform = GetBaseTransform( "_NpcSign", _track );
        GameObject block = CreateBlock( stageObjectNpcSign.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectNpcSign.name ), stageObjectNpcSign.pos, stageObjectNpcSign.rot);
        Transform blockTransform = block.transform;

        /**
         * JS, JR
         */
        if ( stageObjectNpcSign.info[ 0 ] == "JS" ) {
            // JS links to a single end point, the NpcSignJumpTransEnd on the transform registered
            // as info[1].
            NpcSignJumpTrans npcSignJumpTrans = blockTransform.GetComponent<NpcSignJumpTrans>();
            npcSignJumpTrans.jumpTo = _transformRevKeys[ stageObjectNpcSign.info[ 1 ] ].GetComponent<NpcSignJumpTransEnd>();
        }
        else if ( stageObjectNpcSign.info[ 0 ] == "JR" ) {
            // JR collects every uid from info[1] onward and keeps their order, so ["JR","u3","u7"]
            // gives two end points. A target without NpcSignJumpTransEnd adds a null entry.
            NpcSignJumpTransRand npcSignJumpTransRand = blockTransform.GetComponent<NpcSignJumpTransRand>();
            List<NpcSignJumpTransEnd> jumpTransEndList = new List<NpcSignJumpTransEnd>();
            for ( int index = 1; index < stageObjectNpcSign.info.Length; index++ ) {
                jumpTransEndList.Add( _transformRevKeys[ stageObjectNpcSign.info[ index ] ].GetComponent<NpcSignJumpTransEnd>() );
            }

            npcSignJumpTransRand.jumpTo = jumpTransEndList.ToArray();
        }

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectNpcSign.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectNpcSign.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectNpcSign.parentUid ];
            }
        }
    }

    /**
    * n(이름),parent,type(JS|AS|SS|ST)
    * 워프는 타 블록 생성 후 처리
    */
    public static void CreateDelayedSign( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        // Builds the JS, AS, SS and ST types for which CreateSign returns false. Every uid in info
        // must already be registered, because each is resolved with the dictionary indexer.
        StageObjectSign stageObjectSign = StageObjectSign.Decode( _data);
        Transform baseTransform = GetBaseTransform( "_Sign", _track );
        GameObject block = CreateBlock( stageObjectSign.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectSign.name ), stageObjectSign.pos, stageObjectSign.rot);
        Transform blockTransform = block.transform;

        /**
         * JS, AS, SS, ST
         */
        if ( stageObjectSign.info[ 0 ] == "JS" ) {
            // JS sets the teleport exit to the transform registered as info[1].
            SignTeleport signTeleport = blockTransform.GetComponent<SignTeleport>();
            signTeleport.exit = _transformRevKeys[ stageObjectSign.info[ 1 ] ];
        }
        else if ( stageObjectSign.info[ 0 ] == "AS" ) {
            SignAttack2 signAttack2 = blockTransform.GetComponent<SignAttack2>();
            // AS treats an empty info[1] as no exit and leaves SignAttack2.exit at the prefab's
            // value.
            if ( !string.IsNullOrEmpty( stageObjectSign.info[ 1 ] ) ) {
                signAttack2.exit = _transformRevKeys[ stageObjectSign.info[ 1 ] ];
            }
        }
        else if ( stageObjectSign.info[ 0 ] == "SS" ) {
            SignTriggerStart signTriggerStart = blockTransform.GetComponent<SignTriggerStart>();
            // SS layout: info[1] is a TYPE_TRIGGER member name, and Enum.Parse throws on any other
            // text; info[2] is the duration, and info[3] onward are target uids.
            signTriggerStart.triggerType = ( TYPE_TRIGGER )Enum.Parse( typeof( TYPE_TRIGGER ), stageObjectSign.info[ 1 ] );
            signTriggerStart.duration = float.Parse( stageObjectSign.info[ 2 ] );

            /**
             * uid가 하나만 있을 수도 있고 여러개일 수도 있으므로 마지막으로
             */
            List<GameObject> goList = new List<GameObject>();
            for ( int index = 3; index < stageObjectSign.info.Length; index++ ) {
                goList.Add( _transformRevKeys[ stageObjectSign.info[ index ] ].gameObject );
            }
            signTriggerStart.targetList = goList.ToArray();
            // InitTriggerTargets runs after targetList is assigned, so it works on the targets
            // just resolved.
            signTriggerStart.InitTriggerTargets();
        }
        else if ( stageObjectSign.info[ 0 ] == "ST" ) {
            SignTriggerToggle signTriggerToggle = blockTransform.GetComponent<SignTriggerToggle>();
            // ST reads isOn from info[1], does not read info[2], and again starts its targets at
            // info[3], so ["ST","1","","u4","u9"] sets isOn with targets u4 and u9.
            signTriggerToggle.isOn = stageObjectSign.info[ 1 ] == "1";

            /**
             * uid가 하나만 있을 수도 있고 여러개일 수도 있으므로 마지막으로
             */
            List<GameObject> goList = new List<GameObject>();
            for ( int index = 3; index < stageObjectSign.info.Length; index++ ) {
                goList.Add( _transformRevKeys[ stageObjectSign.info[ index ] ].gameObject );
            }
            signTriggerToggle.targetList = goList.ToArray();
            signTriggerToggle.InitTriggerTargets();
        }

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectSign.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectSign.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectSign.parentUid ];
            }
        }
    }

    /**
    * n(이름),parent
    */
    public static void CreateShadow( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        StageObjectDynamicShadow stageObjectDynamicShadow = StageObjectDynamicShadow.Decode( _data );

        // A shadow whose parent uid is set but not registered is dropped without error. This check
        // reads the dictionary before the null test below, so a dictionary is required whenever a
        // parent uid is present. Shadows are placed under "_Item".
        if ( !string.IsNullOrEmpty( stageObjectDynamicShadow.parentUid ) && !_transformRevKeys.Has( stageObjectDynamicShadow.parentUid ) ) {
            return;
        }

        Transform baseTransform = GetBaseTransform( "_Item", _track );
        GameObject block = CreateBlock( stageObjectDynamicShadow.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectDynamicShadow.name ), stageObjectDynamicShadow.pos, stageObjectDynamicShadow.rot);
        Transform blockTransform = block.transform;

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectDynamicShadow.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectDynamicShadow.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectDynamicShadow.parentUid ];
            }
        }
    }

    public static void CreateMapLoc( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        StageObjectStageMapLoc stageObjectStageMapLoc = StageObjectStageMapLoc.Decode( _data);
        Transform baseTransform = GetBaseTransform( "_Sign", _track );
        GameObject block = CreateBlock( stageObjectStageMapLoc.name, baseTransform, PrefabUtil.GetStagePrefabPath( stageObjectStageMapLoc.name ), stageObjectStageMapLoc.pos, stageObjectStageMapLoc.rot);
        Transform blockTransform = block.transform;

        ItemStageMapBlock itemStageMapBlock = blockTransform.GetComponent<ItemStageMapBlock>();

        // info[0] is the reward flag, true only for "1", and info[1] is stageNum. The prefab root
        // must carry ItemStageMapBlock.
        itemStageMapBlock.reward = ( stageObjectStageMapLoc.info[ 0 ] == "1" );
        itemStageMapBlock.stageNum = int.Parse( stageObjectStageMapLoc.info[ 1 ] );

        // info[2] is optional, so with only two entries pathOrder keeps the prefab's value.
        if( 2 < stageObjectStageMapLoc.info.Length ) {
            itemStageMapBlock.pathOrder = int.Parse( stageObjectStageMapLoc.info[ 2 ] );
        }

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectStageMapLoc.uid ] = blockTransform;
            if ( !string.IsNullOrEmpty( stageObjectStageMapLoc.parentUid ) ) {
                blockTransform.parent = _transformRevKeys[ stageObjectStageMapLoc.parentUid ];
            }
        }
    }

    /// <summary>
    /// No block is created: the "_EC" container under the track is itself posed from the record and
    /// registered under its uid. GetBaseTransform returns the existing child on later calls, so
    /// several container records share one transform, and each call adds another uid for it.
    /// </summary>
    public static Transform CreateContainer( string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys ) {
        StageObjectContainer stageObjectContainer = StageObjectContainer.Decode( _data );
        Transform baseTransform = GetBaseTransform( "_EC", _track );
        // Blocks parented to the container later keep their world pose, so this pose does not move
        // them. A second container record, however, re-poses the same transform and moves every
        // child already attached.
        baseTransform.position = stageObjectContainer.pos;
        baseTransform.rotation = Quaternion.Euler( stageObjectContainer.rot.x, stageObjectContainer.rot.y, stageObjectContainer.rot.z );

        if ( _transformRevKeys != null ) {
            _transformRevKeys[ stageObjectContainer.uid ] = baseTransform;
        }

        return baseTransform;
    }

    /// <summary>
    /// Each '@' segment must have the form "position|rotation index", and the index selects a
    /// preset from Constants.ROTATIONS. Segments are trimmed but empty ones are not skipped, so the
    /// text must not contain a trailing or doubled '@'.
    /// </summary>
    public static List<SignRoadPathTrigger> CreateRoadPath( string _roadPath, Transform _track, GameModeBase _ctlGame ) {
        List<SignRoadPathTrigger> list = new List<SignRoadPathTrigger>();

        SignRoadPathTrigger signRoadPathTrigger = null;
        string[] strings = _roadPath.Split( '@' );
        for ( int index = 0; index < strings.Length; index++ ) {
            string[] oneRoadPath = strings[ index ].Trim().Split( '|' );
            Vector3 pos = oneRoadPath[ 0 ].ToVector3();
            Quaternion rot = Constants.ROTATIONS[ int.Parse( oneRoadPath[ 1 ] ) ];
            // Every trigger instantiates the same fixed prefab directly through ResourceUtil.Load,
            // without the bundle lookup that CreateBlock does. It is parented straight to the
            // track rather than to a category container.
            GameObject go = UnityEngine.Object.Instantiate( ResourceUtil.Load<GameObject>( PrefabUtil.GetStagePrefabPath( "P_Sign_98_RoadPathTrigger" ) ), pos, rot ) as GameObject;
            // Names are one-based and zero-padded to three digits: index 0 becomes "_RP_001" and
            // index 11 becomes "_RP_012". Past 999 the name grows to four digits.
            go.name = string.Format( "_RP_{0:000}", index + 1 );
            go.transform.parent = _track;
            signRoadPathTrigger = go.GetComponent<SignRoadPathTrigger>();
            // Init receives the game controller and the zero-based position, so a trigger's index
            // matches its place in the returned list.
            signRoadPathTrigger.Init( _ctlGame, index );
            list.Add( signRoadPathTrigger );
        }

        return list;
    }

    /// <summary>
    /// GameObject.Find only sees active objects, so an inactive object with this name is not found
    /// and a new one is created. When nothing matches, the new object goes to the scene root and is
    /// named after the last '/' segment, so "A/B" creates a root object "B" without creating "A".
    /// </summary>
    public static Transform GetBaseTransform( string _name ) {
        GameObject go = GameObject.Find( _name );
        if ( go == null ) {
            if ( _name.IndexOf( "/" ) == -1 ) {
                go = new GameObject( _name );
            }
            else {
                string[] splitName = _name.Split( new char[] { "/"[ 0 ] } );
                go = new GameObject( splitName[ splitName.Length - 1 ] );
            }
        }
        return go.transform;
    }

    /**
     * _Track 기준 Child 관계에 있는 오브젝트 중 _parent에 속하는 자식으로 Transform을 찾는다
     */
    public static Transform GetBaseTransform( string _name, Transform _parent ) {
        // Transform.Find with a plain name checks direct children only. Otherwise the scan over
        // active descendants accepts only direct children with the exact name, and when nothing
        // matches a new empty child is created. Repeated calls with the same name therefore return
        // one shared container per category.
        Transform trasnform = _parent.Find( _name );
        if ( trasnform != null ) {
            return trasnform;
        }

        Transform[] allChildren = _parent.GetComponentsInChildren<Transform>();
        foreach ( Transform trans in allChildren ) {
            if ( trans.parent == _parent && trans.gameObject.name == _name ) {
                return trans;
            }
        }

        GameObject go = new GameObject( _name );
        Transform transform = go.transform;
        transform.parent = _parent;
        return transform;
    }

    /// <summary>
    /// Finds the object with GameObject.Find, so only active objects can be renamed. Returns the
    /// renamed transform, or null when no object matches.
    /// </summary>
    public static Transform RenameTransform( string _name, string _newName ) {
        GameObject go = GameObject.Find( _name );
        if ( go != null ) {
            Transform transform = go.transform;
            transform.name = _newName;
            return transform;
        }
        return null;
    }

    /// <summary>
    /// Empty blocks keep Unity's default name when _name is empty. The pose is set before
    /// parenting, and parenting keeps the world pose, so _pos and _rot are world-space values with
    /// rotation in degrees.
    /// </summary>
    public static GameObject CreateBlock( string _name, Transform _base, Vector3 _pos, Vector3 _rot ) {
        GameObject go = new GameObject();
        if ( !string.IsNullOrEmpty(_name) ) {
            go.name = _name;
        }
        go.transform.position = _pos;
        go.transform.rotation = Quaternion.Euler( _rot.x, _rot.y, _rot.z );
        go.transform.parent = _base;
        return go;
    }

    public static GameObject CreateBlock( string _name, Transform _base, string _res, Vector3 _pos, Vector3 _rot ) {
        // The prefab path is first mapped to its asset bundle and loaded from there. The instance
        // is created at the given world pose and keeps Unity's clone name unless _name is given,
        // and parenting afterwards keeps that pose.
        string bundleName = AssetBundleSettings.instance.GetBundleName( _res );
        GameObject go = UnityEngine.Object.Instantiate( ResourceUtil.Load<GameObject>(_res, bundleName), _pos, Quaternion.Euler(_rot.x, _rot.y, _rot.z) ) as GameObject;
        if ( !string.IsNullOrEmpty( _name ) ) {
            go.name = _name;
        }
        go.transform.parent = _base;
        return go;
    }
}
