/*
 * One cell of the board grid. It holds the cell's column and row, its local position, the block it
 * contains and an optional bubble overlay that is drawn by its own sprite object. The neighbour
 * properties read the board's Grid and return null past the edges; the flood fill, falling and
 * refill logic all rely on them. Every spawn goes through SpawnBlock, which sets the cell's Type
 * and, for most block types, builds a block through CreateBlockObject (prefab, component, Content)
 * before calling its Setup. GenerateItem picks which type to spawn, and for falling refills it
 * places the new block above the column and starts its fall.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;
using Random = UnityEngine.Random;

namespace OBTETEC
{
public class BlockSpace
{
	/// <summary>
	/// Distance between neighbouring cell centres in board-local units. Rows grow downward, so y is
	/// negated: column 2, row 3 sits at (1.64, -2.46).
	/// </summary>
	public const float				c_SpaceSize = 0.82f;
	public const int minSortingOrder = 1;
    /// <summary>
    /// Owning board, used for bounds checks, Grid lookups and BoardRoot parenting.
    /// </summary>
    private Board			        m_Board;
	private GameObject		        m_OutLine;
	/// <summary>
	/// Renderer for the bubble overlay. It is created on the first Bubble and is null whenever no
	/// bubble is shown.
	/// </summary>
	private SpriteRenderer	        m_EffectObject;
	private BlockEffect		        m_SpaceEffect;
	/// <summary>
	/// Backing field for Content.
	/// </summary>
	private Block			        m_Content;
	public SpriteRenderer RendererEffect { get { return m_EffectObject; } }

    /// <summary>
    /// Position is computed once here from the coordinates. Type keeps its default until Init or
    /// SpawnBlock sets it.
    /// </summary>
    public BlockSpace(Board _Board, int _Column, int _Row)
    {
		m_Board = _Board;
		Column = _Column;
		Row = _Row;
		Position = BoardCoordsToLocalPos(_Column, _Row);
    }

	/// <summary>
	/// Inverse of BoardCoordsToLocalPos, rounding to the nearest cell, with the column first. For
	/// example, (1.7, -2.4) gives 1.7/0.82≈2.07→2 and 2.4/0.82≈2.93→3, so the result is (2, 3).
	/// </summary>
	public static Pair<int> LocalPosToBoardCoords(Vector2 pos)
	{
		return new Pair<int>(Mathf.RoundToInt(pos.x / c_SpaceSize), Mathf.RoundToInt(-pos.y / c_SpaceSize));
	}
	public static Vector2 BoardCoordsToLocalPos(int _Column, int _Row)
	{
		return new Vector2(_Column * c_SpaceSize, -_Row * c_SpaceSize);
	}

    // Utility
	public string		StrPosition				{ get { return "(" + Column + "," + Row + ")"; } }
	public Block		Content					{ get { return m_Content; } set { m_Content = value; } }
	/// <summary>
	/// Only Bubble and None change anything. Any other value falls through both branches and leaves
	/// both the effect and the overlay as they were.
	/// </summary>
	public BlockEffect	Effect
	{
		get { return m_SpaceEffect; }
		private set
		{
			if(value == BlockEffect.Bubble)
			{
				// The overlay object is created once and reused if Bubble is set again.
				if(m_EffectObject == null)
				{
					GameObject go = new GameObject("Effect");
					go.transform.SetParent(m_Board.BoardRoot, false);
					// Vector3.back is -z, so the bubble sits 0.4 nearer the camera than the cell,
					// ahead of blocks, which CreateBlockObject places at 0.2.
					go.transform.localPosition = Position + Vector3.back * 0.4f;
					// 0.54 × 1.25 = 0.675 on x and y.
					go.transform.localScale = new Vector3(0.54f, 0.54f, 1) * 1.25f; 
					m_EffectObject = go.AddComponent<SpriteRenderer>();
					// It sits 20 orders above the row's base order so that it draws over blocks in
					// nearby rows. With RowCount 9 and row 0, the order is 18 + 20 = 38.
					m_EffectObject.sortingOrder = GetCorrectSortingOrder(m_Board, Row) + 20;
				}
				m_SpaceEffect = value;
				m_EffectObject.sprite = Block.GetEffectSprite(m_SpaceEffect);
			}
			else if(value == BlockEffect.None)
			{
				// Destroying the object and nulling the reference lets a later Bubble build a
				// fresh overlay.
				if(m_EffectObject != null)
				{
					UnityEngine.Object.Destroy(m_EffectObject.gameObject);
					m_EffectObject = null;
				}
				m_SpaceEffect = value;
			}
		}
	}

	/// <summary>
	/// Rows nearer the top get higher orders, in steps of 2. With RowCount 9, row 0 gives 18 and
	/// row 8 gives 2.
	/// </summary>
	public static int GetCorrectSortingOrder(Board board, int row)
	{
		return (board.RowCount - row) * 2;
	}

	// Content Position
	public BlockSpace Left				{ get { return (Column > 0) ? m_Board.Grid[Column - 1, Row] : null; } }
	/// <summary>
	/// Row 0 is the top row, so "over" means row - 1. The property returns null on the top row.
	/// </summary>
	public BlockSpace Over				{ get { return (Row > 0) ? m_Board.Grid[Column, Row - 1] : null; } }
	public BlockSpace OverLeft			{ get { return (Row > 0 && Column > 0) ? m_Board.Grid[Column - 1, Row - 1] : null; } }
    /// <summary>
    /// Null on the top row or the last column.
    /// </summary>
    public BlockSpace OverRight { get { return (Row > 0 && Column < m_Board.ColumnCount - 1) ? m_Board.Grid[Column + 1, Row - 1] : null; } }
    public Vector3 Position { get; private set; }
    public Vector3 WorldPosition
	{
		get
		{
			// Falls back to Vector3.zero when no level manager or game field exists, so callers
			// can't tell that case from a real origin.
			if (LevelManager.Instance != null && LevelManager.Instance.gameField != null)
				return LevelManager.Instance.gameField.transform.TransformPoint(Position);
			return Vector3.zero;
		}
	}
	public int Column { get; private set; }
    public int Row { get; private set; }
    public BlockSpace Right { get { return (Column < m_Board.ColumnCount - 1) ? m_Board.Grid[Column + 1, Row] : null; } }
    public BlockSpaceType Type { get; protected set; }
    /// <summary>
    /// Row + 1 is the cell below. The property returns null on the bottom row.
    /// </summary>
    public BlockSpace Under { get { return (Row < m_Board.RowCount - 1) ? m_Board.Grid[Column, Row + 1] : null; } }
    public BlockSpace UnderLeft { get { return (Row < m_Board.RowCount - 1 && Column > 0) ? m_Board.Grid[Column - 1, Row + 1] : null; } }
    public BlockSpace UnderRight { get { return (Row < m_Board.RowCount - 1 && Column < m_Board.ColumnCount - 1) ? m_Board.Grid[Column + 1, Row + 1] : null; } }

    /// <summary>
    /// Bounds-checked lookup at any offset. Offset (1, -1) is the same cell as OverRight, and any
    /// offset that lands off the board returns null.
    /// </summary>
    public BlockSpace GetSpaceWithOffset(int xOffset, int yOffset)
	{
        int col = Column + xOffset;
        int row = Row + yOffset;
        if (row >= 0 && row < m_Board.RowCount && col >= 0 && col < m_Board.ColumnCount)
		    return m_Board.Grid[Column + xOffset, Row + yOffset];
		else
			return null;
	}

    // Content Upkeep
    public void ClearFromBoard()
	{
		// Only the block's GameObject is destroyed. Content still points at the block afterwards.
		if(Content != null)
		{
			GameObject.Destroy(Content.gameObject);
		}
	}

	/// <summary>
	/// Sets up the cell from level data.
	/// </summary>
	public void Init(LevelSquare _Square)
	{
		BlockEffect ef = _Square.Effect;
		// A bubble belongs to the cell rather than the block, so it is applied here and the block
		// is spawned with no effect. Every other effect is passed on to the block.
		if(_Square.Effect == BlockEffect.Bubble)
		{
			Effect = _Square.Effect;
			ef = BlockEffect.None;
		}

		SpawnBlock(_Square.BlockType, ef, _Square.IntParam);
	}
	/// <summary>
	/// Copies the type and block reference from the given block's current space, without creating
	/// or moving any object.
	/// </summary>
	public void Init(Block _Block)
	{
		Type = _Block.Space.Type;
		Content = _Block.Space.Content;
	}

	// Effect management
	public bool HasBubble()
	{
		return Effect == BlockEffect.Bubble;
	}
	public void AddEffect(BlockEffect _Effect)
	{
		Effect = _Effect;
	}
	public void PopBubble()
	{
		if(Effect == BlockEffect.Bubble)
			Effect = BlockEffect.None;
	}
	
	// Other stuffs
	public bool IsHaveSolidAbove()
	{
		BlockSpace space = Over;
		while(space != null)
		{
			if (space.Type == BlockSpaceType.Blocking)
				return true;
			else if (space.Content != null && !space.Content.IsMoveable())
				return true;
			space = space.Over;
		}
		return false;
	}
	public void GenerateItem(bool _Falling, int _CountAlreadySpawned)
	{
		// A block queued by the drop manager takes priority. BlockType.Empty means nothing is
		// queued, and it is also the value used when no manager exists.
		BlockType typeToSpawn = ItemDropManager.Instance != null ? ItemDropManager.Instance.GetNextBlockToSpawn() : BlockType.Empty;
		int spawnIntParameter = 0;

        if (typeToSpawn == BlockType.Empty)
        {
            if (_Falling)
            {   // std grid gen
                // Only this weighted path fills spawnIntParameter. The queued and level-data paths
                // spawn with parameter 0.
                typeToSpawn = ItemDropManager.Instance.GetItemFromWeightedList(Column, Row, out spawnIntParameter);
            }
            else
            {
                // The non-falling path re-creates whatever the level data defines for this cell.
                typeToSpawn = m_Board.CurrentLevel.GridData[Column, Row].BlockType;
            }
        }

        // The block is spawned with a fade and no effect, and it becomes Content right away, which
        // the falling branch below depends on.
        SpawnBlock(typeToSpawn, _OptionnalParam: spawnIntParameter, _SpawnFade: true);

		if (_Falling)
		{
			// Puts the block above the board in this column. The Vector2 sets z to 0. For column 3
			// with 2 blocks already spawned, the position is (2.46, 1.64), two cells above row 0's
			// y of 0.
			Content.transform.localPosition = new Vector2(Column * c_SpaceSize, _CountAlreadySpawned * c_SpaceSize);
			Content.MakeFallTo(this);
		}
	}
	/// <summary>
	/// Flood fill over the four orthogonal neighbours, keeping every connected space the predicate
	/// accepts. If the start space fails, nothing is added and the method returns false. It returns
	/// true once the list holds more than one entry, and that count includes anything the caller
	/// put in the list beforehand.
	/// </summary>
	public bool FindInNeighboors(ref List<BlockSpace> _List, System.Predicate<BlockSpace> _Predicate)
	{
		if (_Predicate(this) == false)
			return false;
		_List.Add(this);

		List<BlockSpace> list = GetNeighboors();
		foreach(BlockSpace space in list)
		{
			// Each branch skips the space it came from. Spaces already in the list are skipped
			// inside FindAroundInternal, so each one is added only once.
			space.FindAroundInternal(ref _List, this, _Predicate);
		}
		return _List.Count > 1;
	}

	public bool ContentIsMatchingGoal(CollectGoal _Goal)
	{

		// The block matches if any of its three goal views equals the goal. A block whose effect
		// is Pumpkin1 never counts.
		return Content != null && (Content.AsGoal() == _Goal || Content.AsSecondaryGoal() == _Goal || Content.AsEffectGoal() == _Goal) && Content.Effect != BlockEffect.Pumpkin1;
	}
	/// <summary>
	/// Orthogonal neighbours in the order Over, Right, Under, Left. _Except is excluded by
	/// reference, and the method returns an empty list only for a 1×1 board.
	/// </summary>
	public List<BlockSpace> GetNeighboors(BlockSpace _Except = null)
	{
		List<BlockSpace> list = new List<BlockSpace>();
		if (Over != null && Over != _Except)
			list.Add(Over);
		if (Right != null && Right != _Except)
			list.Add(Right);
		if (Under != null && Under != _Except)
			list.Add(Under);
		if (Left != null && Left != _Except)
			list.Add(Left);
		return list;
    }

    /// <summary>
    /// The blocks in the four orthogonal neighbours, in the same order as GetNeighboors. Empty
    /// cells are skipped.
    /// </summary>
    public List<Block> GetNeighboorsBlock()
    {
        List<Block> list = new List<Block>();
        if (Over != null && Over.Content != null)
            list.Add(Over.Content);
        if (Right != null && Right.Content != null)
            list.Add(Right.Content);
        if (Under != null && Under.Content != null)
            list.Add(Under.Content);
        if (Left != null && Left.Content != null)
            list.Add(Left.Content);
        return list;
    }

	/// <summary>
	/// Matches exactly the four orthogonally adjacent coordinates. Diagonals and the cell itself
	/// return false. From (3, 4), the call (3, 5) is true and (4, 5) is false.
	/// </summary>
	public bool IsNeighbourSpace(int _Col, int _Row)
	{
		if (_Row-1 == Row || _Row+1 == Row)
		{
			if (_Col == Column)
				return true;
		}
		if (_Col-1 == Column || _Col+1 == Column)
		{
			if (_Row == Row)
				return true;
		}
		return false;
	}

	public bool ContainsPowerUp()
	{
		// Yarn balls of every colour, dynamite and both mouse types count as power-ups. An empty
		// cell does not.
		if(Content != null)
		{
			switch(Content.BlockType)
			{
			case BlockType.YarnBall_Yellow:
			case BlockType.YarnBall_Red:
            case BlockType.YarnBall_Blue:
            case BlockType.YarnBall_Green:
            case BlockType.YarnBall_Purple:
            case BlockType.YarnBall_Orange:

            case BlockType.Dynamite:

            case BlockType.Mouse:
            case BlockType.MouseVertical:
				return true;
			}
		}
		return false;
	}

	public bool ContainsPreWinNotReplaceableBlock()
	{
		// True if the cell is not Normal, holds a power-up, is empty, or its block reports it
		// can't be replaced.
		return Type != BlockSpaceType.Normal || ContainsPowerUp() || Content == null || !Content.IsPreWinReplaceableBlock();
	}

	/// <summary>
	/// Moves this cell's movable block down to the lowest empty Normal cell reachable below it.
	/// </summary>
	public void MakeBlockFallIfPossible()
	{
		if (Content != null && Content.IsMoveable())
		{
			BlockSpace lastPossible = this, destination = this;
			// The scan stops at the first occupied cell below or at the bottom edge.
			while (destination.Under != null && destination.Under.Content == null)
			{
				// A Blocking cell stops the scan before it, so the block can't pass it.
				if (destination.Under.Type == BlockSpaceType.Blocking)
					break;
				else if (destination.Under.Type == BlockSpaceType.Normal)
				{
					lastPossible = destination.Under;
					destination = destination.Under;
				}
				else if (destination.Under.Type == BlockSpaceType.Ghost)
					destination = destination.Under;
			}
			// No fall starts when the first cell below can't take the block.
			if (lastPossible != this)
				Content.MakeFallTo(lastPossible);
        }
	}

	/// <summary>
	/// Replaces the cell's block with a new one of the given type, and the new block inherits the
	/// old block's effect.
	/// </summary>
	public Block TransformInto(BlockType _BlockType)
	{
		Block preTransformBlock = Content;
        BlockEffect effect = BlockEffect.None;
        if (preTransformBlock != null)
        {
            effect = preTransformBlock.Effect;
            // Unlinks the old block from this cell. The old block is not destroyed here; it is
            // returned to the caller.
            preTransformBlock.Space = null;
		}
		SpawnBlock(_BlockType, effect);
		return preTransformBlock;
	}

	/// <summary>
	/// Recursive step of FindInNeighboors. It adds this space once if the predicate accepts it,
	/// then visits every neighbour except the one it came from. The Contains check is a linear
	/// scan, so the cost grows with the square of the region's size.
	/// </summary>
	private void FindAroundInternal(ref List<BlockSpace> _List, BlockSpace _From, System.Predicate<BlockSpace> _Predicate)
	{
		if (_List.Contains(this) == false && _Predicate(this) == true)
		{
			_List.Add(this);

			List<BlockSpace> list = GetNeighboors(_From);
			foreach(BlockSpace space in list)
			{
				space.FindAroundInternal(ref _List, this, _Predicate);
			}
		}
	}
	private TBlock CreateBlockObject<TBlock>(BlockType _Type) where TBlock : Block
	{
		// Every block type is built from the same prefab, and the added TBlock component decides
		// its behaviour.
		GameObject go = GameObject.Instantiate(BlockManager.Instance.Manager.BlockPrefab);
		go.transform.SetParent(m_Board.BoardRoot, false);
		// Sits 0.2 nearer the camera than the cell and behind the bubble overlay at 0.4.
		go.transform.localPosition = this.Position + Vector3.back * 0.2f;
		TBlock block = go.AddComponent<TBlock>();

        if(_Type == BlockType.CardDeck)
        {
            // Moves a CardDeck half a cell (0.41 = c_SpaceSize / 2) to the right and down.
            go.transform.localPosition += new Vector3(0.41f, -0.41f, 0f);
        }

		// Content is set before the caller runs Setup, so the block can already be reached through
		// this cell while it is being configured.
		Content = block;
		return block;
	}
	private void SpawnBlock(BlockType _Type, BlockEffect _Effect = BlockEffect.None, int _OptionnalParam = 0, bool _SpawnFade = false)
	{
		switch(_Type)
		{
            // Ghost only marks the cell. No block is created and Content is left as it was.
            case BlockType.Ghost: Type = BlockSpaceType.Ghost; break;
            // Any type not listed, including Empty, makes the cell Normal without creating a block
            // or clearing Content.
            default: Type = BlockSpaceType.Normal; break;
			case BlockType.Yellow:
			case BlockType.Red:
			case BlockType.Blue:
			case BlockType.Green:
			case BlockType.Purple:
			case BlockType.Orange:
				Type = BlockSpaceType.Normal;
				// Basic coloured blocks.
				CreateBlockObject<NormalBlock>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
				break;
			case BlockType.YarnBall_Yellow:
			case BlockType.YarnBall_Red:
			case BlockType.YarnBall_Blue:
			case BlockType.YarnBall_Green:
			case BlockType.YarnBall_Purple:
			case BlockType.YarnBall_Orange:
				Type = BlockSpaceType.Normal;
				CreateBlockObject<YarnBall>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
				break;
			case BlockType.Group1:
			case BlockType.Group2:
			case BlockType.Group3:
			case BlockType.Group4:
			case BlockType.Group5:
			case BlockType.Group6:
			case BlockType.Group7:
			case BlockType.Group8:
			case BlockType.Group9:
			case BlockType.Group10:
			case BlockType.Group11:
				{
					Type = BlockSpaceType.Normal;
					if(GameDirector.Instance != null)
					{
						// Group types become a concrete type chosen by GameDirector, spawned again
						// through this method. That nested call passes neither _SpawnFade nor the
						// group path's _OptionnalParam, so the fade falls back to false.
						var elem = GameDirector.Instance.GetBlockTypeForSpawn(_Type);
						SpawnBlock(elem.Type, _Effect, elem.BlockIntParameter);
					}
					else
						SpawnBlock((BlockType)Random.Range((int)BlockType.Red, (int)BlockType.Orange + 1), _Effect, _OptionnalParam);
				} break;
			case BlockType.Catnip:
				Type = BlockSpaceType.Normal;
				CreateBlockObject<Catnip>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
				break;
			case BlockType.Catnip_Yellow:
			case BlockType.Catnip_Red:
			case BlockType.Catnip_Blue:
			case BlockType.Catnip_Green:
			case BlockType.Catnip_Purple:
			case BlockType.Catnip_Orange:
				Type = BlockSpaceType.Normal;
				CreateBlockObject<ColorCatnip>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
				break;
			case BlockType.Luggage:
				Type = BlockSpaceType.Normal;
				CreateBlockObject<LuggageBlock>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
                break;

            case BlockType.Bowl_Yellow:
			case BlockType.Bowl2_Yellow:
			case BlockType.Bowl3_Yellow:
			case BlockType.Bowl4_Yellow:
			case BlockType.Bowl5_Yellow:
				Type = BlockSpaceType.Normal;
				// All five tiers share the base type and differ by a level passed to Setup. Level
				// 1 is the base type, and each later enum value adds one: if the tiers are
				// declared consecutively, Bowl3_Yellow gives level 3.
				CreateBlockObject<ColorBowl>(_Type).Setup(m_Board, this, BlockType.Bowl_Yellow, _SpawnFade, _Effect, 1 + (int)_Type - (int)BlockType.Bowl_Yellow);
				break;
			case BlockType.Bowl_Red:
			case BlockType.Bowl2_Red:
			case BlockType.Bowl3_Red:
			case BlockType.Bowl4_Red:
			case BlockType.Bowl5_Red:
				Type = BlockSpaceType.Normal;
				CreateBlockObject<ColorBowl>(_Type).Setup(m_Board, this, BlockType.Bowl_Red, _SpawnFade, _Effect, 1 + (int)_Type - (int)BlockType.Bowl_Red);
				break;
			case BlockType.Bowl_Blue:
            case BlockType.Bowl2_Blue:
            case BlockType.Bowl3_Blue:
            case BlockType.Bowl4_Blue:
            case BlockType.Bowl5_Blue:
				Type = BlockSpaceType.Normal;
				CreateBlockObject<ColorBowl>(_Type).Setup(m_Board, this, BlockType.Bowl_Blue, _SpawnFade, _Effect, 1 + (int)_Type - (int)BlockType.Bowl_Blue);
				break;
			case BlockType.Bowl_Green:
			case BlockType.Bowl2_Green:
			case BlockType.Bowl3_Green:
			case BlockType.Bowl4_Green:
			case BlockType.Bowl5_Green:
				Type = BlockSpaceType.Normal;
				CreateBlockObject<ColorBowl>(_Type).Setup(m_Board, this, BlockType.Bowl_Green, _SpawnFade, _Effect, 1 + (int)_Type - (int)BlockType.Bowl_Green);
				break;
			case BlockType.Bowl_Purple:
			case BlockType.Bowl2_Purple:
			case BlockType.Bowl3_Purple:
			case BlockType.Bowl4_Purple:
			case BlockType.Bowl5_Purple:
				Type = BlockSpaceType.Normal;
				CreateBlockObject<ColorBowl>(_Type).Setup(m_Board, this, BlockType.Bowl_Purple, _SpawnFade, _Effect, 1 + (int)_Type - (int)BlockType.Bowl_Purple);
				break;
			case BlockType.Bowl_Orange:
			case BlockType.Bowl2_Orange:
			case BlockType.Bowl3_Orange:
			case BlockType.Bowl4_Orange:
			case BlockType.Bowl5_Orange:
				Type = BlockSpaceType.Normal;
				CreateBlockObject<ColorBowl>(_Type).Setup(m_Board, this, BlockType.Bowl_Orange, _SpawnFade, _Effect, 1 + (int)_Type - (int)BlockType.Bowl_Orange);
				break;
            case BlockType.Ice:
                Type = BlockSpaceType.Normal;
                CreateBlockObject<IceBlock>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
                break;
			case BlockType.Bowl:
			case BlockType.Bowl2:
			case BlockType.Bowl3:
			case BlockType.Bowl4:
			case BlockType.Bowl5:
				Type = BlockSpaceType.Normal;
				// Same tier arithmetic as the coloured bowls, based on BlockType.Bowl.
				CreateBlockObject<Bowl>(_Type).Setup(m_Board, this, BlockType.Bowl, _SpawnFade, _Effect, 1 + (int)_Type - (int)BlockType.Bowl);
				break;
			case BlockType.Alarm_Yellow:
			case BlockType.Alarm_Red:
			case BlockType.Alarm_Blue:
			case BlockType.Alarm_Green:
			case BlockType.Alarm_Purple:
			case BlockType.Alarm_Orange:
				Type = BlockSpaceType.Normal;
				// A parameter of 0 means none was given, so the alarm starts with 10.
				CreateBlockObject<Alarm>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect, _OptionnalParam != 0 ? _OptionnalParam : 10);
				break;
			case BlockType.Tin:
				Type = BlockSpaceType.Normal;
				CreateBlockObject<Tin>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
				break;
			case BlockType.Mouse:
            case BlockType.MouseVertical:
				Type = BlockSpaceType.Normal;
                // Horizontal and vertical mice share one component, and Setup receives the exact
                // type.
                CreateBlockObject<Mouse>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
				break;
            case BlockType.Dynamite:
				Type = BlockSpaceType.Normal;
				CreateBlockObject<Dynamite>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
				break;
			case BlockType.Toy1:
			case BlockType.Toy2:
			case BlockType.Toy3:
            case BlockType.Toy4:
				Type = BlockSpaceType.Normal;
                CreateBlockObject<ToyBlock>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
				break;
            case BlockType.CartL:
            case BlockType.CartR:
				Type = BlockSpaceType.Normal;
				CreateBlockObject<CartBlock>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
				break;
            case BlockType.CartR_Yellow:
            case BlockType.CartR_Red:
            case BlockType.CartR_Blue:
            case BlockType.CartR_Green:
            case BlockType.CartR_Purple:
            case BlockType.CartR_Orange:
            case BlockType.CartL_Yellow:
            case BlockType.CartL_Red:
            case BlockType.CartL_Blue:
            case BlockType.CartL_Green:
            case BlockType.CartL_Purple:
            case BlockType.CartL_Orange:
                Type = BlockSpaceType.Normal;
                // Every coloured cart, in both directions, uses one component and receives the
                // exact type.
                CreateBlockObject<ColorCartBlock>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
                break;
            case BlockType.Stone_Yellow:
            case BlockType.Stone_Red:
            case BlockType.Stone_Blue:
            case BlockType.Stone_Green:
            case BlockType.Stone_Purple:
            case BlockType.Stone_Orange:
                Type = BlockSpaceType.Normal;
                CreateBlockObject<StoneBlock>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
                break;
            case BlockType.Cannister:
            case BlockType.Cannister1:
                Type = BlockSpaceType.Normal;
                // Two tiers: Cannister gives level 1 and Cannister1 gives the next level, relative
                // to the base type.
                CreateBlockObject<Cannister>(_Type).Setup(m_Board, this, BlockType.Cannister, _SpawnFade, _Effect, 1 + (int)_Type - (int)BlockType.Cannister);
                break;
            case BlockType.Cannister_Yellow:
            case BlockType.Cannister1_Yellow:
                Type = BlockSpaceType.Normal;
                // The coloured cannisters follow the same two-tier scheme, each relative to its
                // own colour's base type.
                CreateBlockObject<ColorCannister>(_Type).Setup(m_Board, this, BlockType.Cannister_Yellow, _SpawnFade, _Effect, 1 + (int)_Type - (int)BlockType.Cannister_Yellow);
                break;
            case BlockType.Cannister_Red:
            case BlockType.Cannister1_Red:
                Type = BlockSpaceType.Normal;
                CreateBlockObject<ColorCannister>(_Type).Setup(m_Board, this, BlockType.Cannister_Red, _SpawnFade, _Effect, 1 + (int)_Type - (int)BlockType.Cannister_Red);
                break;
            case BlockType.Cannister_Purple:
            case BlockType.Cannister1_Purple:
                Type = BlockSpaceType.Normal;
                CreateBlockObject<ColorCannister>(_Type).Setup(m_Board, this, BlockType.Cannister_Purple, _SpawnFade, _Effect, 1 + (int)_Type - (int)BlockType.Cannister_Purple);
                break;
            case BlockType.Cannister_Orange:
            case BlockType.Cannister1_Orange:
                Type = BlockSpaceType.Normal;
                CreateBlockObject<ColorCannister>(_Type).Setup(m_Board, this, BlockType.Cannister_Orange, _SpawnFade, _Effect, 1 + (int)_Type - (int)BlockType.Cannister_Orange);
                break;
            case BlockType.Cannister_Green:
            case BlockType.Cannister1_Green:
                Type = BlockSpaceType.Normal;
                CreateBlockObject<ColorCannister>(_Type).Setup(m_Board, this, BlockType.Cannister_Green, _SpawnFade, _Effect, 1 + (int)_Type - (int)BlockType.Cannister_Green);
                break;
            case BlockType.Cannister_Blue:
            case BlockType.Cannister1_Blue:
                Type = BlockSpaceType.Normal;
                CreateBlockObject<ColorCannister>(_Type).Setup(m_Board, this, BlockType.Cannister_Blue, _SpawnFade, _Effect, 1 + (int)_Type - (int)BlockType.Cannister_Blue);
                break;
            case BlockType.Slot:
                Type = BlockSpaceType.Normal;
				// The plain slot machine. Coloured slots use ColorSlotMachine below.
				CreateBlockObject<SlotMachine>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
				break;
            case BlockType.Slot_Yellow:
            case BlockType.Slot_Red:
            case BlockType.Slot_Blue:
            case BlockType.Slot_Green:
            case BlockType.Slot_Purple:
            case BlockType.Slot_Orange:
                Type = BlockSpaceType.Normal;
                CreateBlockObject<ColorSlotMachine>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
                break;
            case BlockType.TikkiMask:
				Type = BlockSpaceType.Normal;
				CreateBlockObject<TikkiMask>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
				break;
			case BlockType.AirBalloon:
				Type = BlockSpaceType.Normal;
				CreateBlockObject<AirBalloon>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
				break;
			case BlockType.AirBalloon_Yellow:
            case BlockType.AirBalloon_Red:
            case BlockType.AirBalloon_Blue:
            case BlockType.AirBalloon_Green:
            case BlockType.AirBalloon_Purple:
            case BlockType.AirBalloon_Orange:
				Type = BlockSpaceType.Normal;
                CreateBlockObject<ColorAirBalloon>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
				break;
			case BlockType.AirPlane_Yellow:
            case BlockType.AirPlane_Red:
            case BlockType.AirPlane_Blue:
            case BlockType.AirPlane_Green:
            case BlockType.AirPlane_Purple:
            case BlockType.AirPlane_Orange:
                Type = BlockSpaceType.Normal;
				CreateBlockObject<AirPlane>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
				break;
            case BlockType.CardDeck:
                Type = BlockSpaceType.Normal;
                // The half-cell offset for this type is applied in CreateBlockObject.
                CreateBlockObject < CardDeck>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
                break;

            case BlockType.SurpriseGift_Yellow:
            case BlockType.SurpriseGift_Red:
            case BlockType.SurpriseGift_Blue:
            case BlockType.SurpriseGift_Green:
            case BlockType.SurpriseGift_Purple:
            case BlockType.SurpriseGift_Orange:
                Type = BlockSpaceType.Normal;
                // The last spawnable kind. Every case above sets the cell to Normal, so only Ghost
                // leaves a non-Normal Type.
                CreateBlockObject<SurpriseGift>(_Type).Setup(m_Board, this, _Type, _SpawnFade, _Effect);
                break;
        }
    }
}
}
