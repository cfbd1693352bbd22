/*
 * A pipe-rotation puzzle: an 8-column by 6-row grid of three-way, four-way and point blocks is
 * built from fixed type and direction tables. Clicking a block rotates it, clears all water, and
 * floods again from start with a recursive depth-first search, FindRoute. FindRoute marks each
 * reached block wet and moves to a neighbour only when CheckRouteOpened says the neighbour accepts
 * flow from that side. After each flood the block at end decides completion, which swaps the
 * mill's on and off objects, saves and runs AfterAction once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class WaterMill : MinigameBase
{
    public enum BlockType {

        threeWayBlock,
        fourWayBlock,
        pointBlock

    }

    public enum BlockDir {

        Up,
        Right,
        Down,
        Left,
        Default

    }

    struct Point
    {
        public int x;
        public int y;

        public Point(int _x, int _y)
        {
            x = _x;
            y = _y;
        }
    }

    [Header("WaterMill")]
    [SerializeField] Transform transParentBlock;

    [SerializeField] GameObject pointBlock;
    [SerializeField] GameObject threeWayBlock;
    [SerializeField] GameObject fourWayBlock;

    [Space]
    [SerializeField] GameObject waterMillOn;
    [SerializeField] GameObject waterMillOff;

    /// <summary>
    /// World spacing between neighbouring block centres, horizontally and vertically.
    /// </summary>
    const float sizeBlock = 0.91f;

    List<List<WaterMillBlock>> blocks;

    /// <summary>
    /// World position of the block at column 0, row 0; columns run right and rows run down from
    /// here.
    /// </summary>
    Vector3 zeroBlockPos = new Vector3(-3.19f, 2.28f, 0.0f);

    const int countColumn = 8, countRow = 6;

    /// <summary>
    /// Both tables are indexed [row, column] (6 rows of 8), the reverse of the blocks list, which
    /// is [column][row].
    /// </summary>
    BlockType[,] infoTypeBlock = new BlockType[,] {
        {BlockType.fourWayBlock, BlockType.fourWayBlock, BlockType.fourWayBlock, BlockType.fourWayBlock, BlockType.fourWayBlock, BlockType.threeWayBlock, BlockType.fourWayBlock, BlockType.pointBlock},
        {BlockType.pointBlock, BlockType.threeWayBlock, BlockType.threeWayBlock, BlockType.threeWayBlock, BlockType.threeWayBlock, BlockType.threeWayBlock, BlockType.fourWayBlock, BlockType.fourWayBlock},
        {BlockType.fourWayBlock, BlockType.threeWayBlock, BlockType.fourWayBlock, BlockType.fourWayBlock, BlockType.fourWayBlock, BlockType.fourWayBlock, BlockType.threeWayBlock, BlockType.fourWayBlock},
        {BlockType.fourWayBlock, BlockType.threeWayBlock, BlockType.fourWayBlock, BlockType.threeWayBlock, BlockType.threeWayBlock, BlockType.fourWayBlock, BlockType.fourWayBlock, BlockType.fourWayBlock},
        {BlockType.fourWayBlock, BlockType.threeWayBlock, BlockType.threeWayBlock, BlockType.threeWayBlock, BlockType.fourWayBlock, BlockType.threeWayBlock, BlockType.threeWayBlock, BlockType.threeWayBlock},
        {BlockType.fourWayBlock, BlockType.fourWayBlock, BlockType.fourWayBlock, BlockType.fourWayBlock, BlockType.fourWayBlock, BlockType.fourWayBlock, BlockType.threeWayBlock, BlockType.fourWayBlock}
    };

    BlockDir[,] infoDirBlock = new BlockDir[,] {
        {BlockDir.Default, BlockDir.Default, BlockDir.Default, BlockDir.Default, BlockDir.Default, BlockDir.Down, BlockDir.Default, BlockDir.Default},
        {BlockDir.Default, BlockDir.Up, BlockDir.Right, BlockDir.Left, BlockDir.Right, BlockDir.Up, BlockDir.Default, BlockDir.Default},
        {BlockDir.Default, BlockDir.Down, BlockDir.Default, BlockDir.Default, BlockDir.Default, BlockDir.Default, BlockDir.Left, BlockDir.Default},
        {BlockDir.Default, BlockDir.Up, BlockDir.Default, BlockDir.Up, BlockDir.Down, BlockDir.Default, BlockDir.Default, BlockDir.Default},
        {BlockDir.Default, BlockDir.Right, BlockDir.Left, BlockDir.Down, BlockDir.Default, BlockDir.Left, BlockDir.Right, BlockDir.Left},
        {BlockDir.Default, BlockDir.Default, BlockDir.Default, BlockDir.Default, BlockDir.Default, BlockDir.Default, BlockDir.Down, BlockDir.Default}
    };

    /// <summary>
    /// Indexed [row, column] like the tables; it stops FindRoute from revisiting a block and so
    /// ends the recursion.
    /// </summary>
    bool[,] infoVisit = new bool[countRow, countColumn];

    /// <summary>
    /// Both are (column, row): start is column 7, row 0, and end is column 0, row 1.
    /// </summary>
    Point start = new Point(7, 0);
    Point end = new Point(0, 1);

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        blocks = new List<List<WaterMillBlock>>();

        // Builds blocks column by column, so blocks[x][y] is column x, row y.
        for (int x = 0; x < countColumn; x++)
        {
            List<WaterMillBlock> blocksColumn = new List<WaterMillBlock>();

            for (int y = 0; y < countRow; y++)
            {
                // Example: x = 2, y = 1 gives (-3.19 + 1.82, 2.28 - 0.91, 0) = (-1.37, 1.37, 0).
                var pos = zeroBlockPos + new Vector3(sizeBlock * x, -sizeBlock * y, 0);

                GameObject obj = Instantiate(GetBlockPrefabs(infoTypeBlock[y, x]), pos, Quaternion.identity, transParentBlock);
                var script = obj.GetComponent<WaterMillBlock>();

                // Each block gets its starting direction from the table; Default is passed as is.
                script.Init(infoDirBlock[y, x]);

                blocksColumn.Add(script);
            }

            blocks.Add(blocksColumn);
        }
    }

    private void Update()
    {
        if (IsDone) return;

        HandleInput();
    }

    /// <summary>
    /// The mouseState checks pair each press with one release, so a click is handled only on
    /// release.
    /// </summary>
    protected override void HandleInput() {

        if (Input.GetMouseButtonDown(0) && !mouseState)
        {
            OnClickStart();
        }
        else if (Input.GetMouseButtonUp(0) && mouseState)
        {
            OnClickEnd();
        }

    }

    protected override void OnClickStart()
    {
        target = GetClickedObject(Input.mousePosition);

        // Set even when nothing was hit; OnClickEnd then clears it and returns on a null target.
        mouseState = true;
    }

    protected override void OnClickEnd()
    {
        mouseState = false;

        if (target == null) return;

        var script = target.GetComponent<WaterMillBlock>();

        script.Rotate();

        // Water is cleared on every block before the new flood, so blocks cut off by the rotation
        // end up dry.
        StopFlowWater();

        PlayGameEFX("CH4_BlockOn");

        FlowWater();

    }

    protected override GameObject GetClickedObject(Vector3 mousePos)
    {
        target = null;

        Vector3 mPos = sceneCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, -sceneCam.transform.position.z));

        RaycastHit2D hit = Physics2D.Raycast(mPos, Vector2.zero, 0.0f);

        if (hit.collider != null)
        {
            // The collider sits on a child of the block, so its parent is used as the target
            // holding WaterMillBlock.
            target = hit.collider.transform.parent.gameObject;
        }

        return target;
    }

    private void StopFlowWater()
    {
        for (int x = 0; x < countColumn; x++)
        {
            for (int y = 0; y < countRow; y++)
            {
                blocks[x][y].SetWaterState(false);
            }
        }
    }

    private void FlowWater()
    {
        InitVisit();

        FindRoute(start);

        // Completion is checked only after a rotation, not in Update.
        if (CheckingCompleteMinigame()) CompleteMinigame();

    }

    protected override bool CheckingCompleteMinigame()
    {
        // Result is the negation of CheckWaterFlow on the block at end (column 0, row 1).
        return (!blocks[end.x][end.y].CheckWaterFlow());
    }

    protected override void CompleteMinigame()
    {

        // The IsDone guard keeps the swap, save and AfterAction from running twice.
        if (IsDone) return;
        IsDone = true;

        waterMillOn.SetActive(false);
        waterMillOff.SetActive(true);

        AutoSave(this.name);

        AfterAction();
    }

    private void FindRoute(Point current)
    {
        // The visit check comes first, so a block is marked and filled once per flood even if
        // several neighbours reach it.
        if (infoVisit[current.y, current.x]) return;

        infoVisit[current.y, current.x] = true;

        blocks[current.x][current.y].SetWaterState(true);

        // An open block spreads in all four directions in the order Down, Right, Up, Left.
        if (blocks[current.x][current.y].IsOpen)
        {
            if (CheckRouteOpened(new Point(current.x, current.y + 1), BlockDir.Down)) FindRoute(new Point(current.x, current.y + 1));
            if (CheckRouteOpened(new Point(current.x+1, current.y), BlockDir.Right)) FindRoute(new Point(current.x+1, current.y));
            if (CheckRouteOpened(new Point(current.x, current.y-1), BlockDir.Up)) FindRoute(new Point(current.x, current.y-1));
            if (CheckRouteOpened(new Point(current.x-1, current.y), BlockDir.Left)) FindRoute(new Point(current.x-1, current.y));
        }
        else
        {
            // A block that is not open spreads to three sides and never the side opposite its
            // direction: Up skips Down, Right skips Left, Down skips Up, and Left skips Right. A
            // dirBlock of Default matches no case, so flow stops there.
            switch (blocks[current.x][current.y].dirBlock)
            {
                case BlockDir.Up:

                    if (CheckRouteOpened(new Point(current.x - 1, current.y), BlockDir.Left)) FindRoute(new Point(current.x - 1, current.y));
                    if (CheckRouteOpened(new Point(current.x , current.y - 1), BlockDir.Up)) FindRoute(new Point(current.x, current.y - 1));
                    if (CheckRouteOpened(new Point(current.x + 1, current.y), BlockDir.Right)) FindRoute(new Point(current.x + 1, current.y));

                    break;

                case BlockDir.Right:

                    if (CheckRouteOpened(new Point(current.x, current.y - 1), BlockDir.Up)) FindRoute(new Point(current.x, current.y - 1));
                    if (CheckRouteOpened(new Point(current.x + 1, current.y), BlockDir.Right)) FindRoute(new Point(current.x + 1, current.y));
                    if (CheckRouteOpened(new Point(current.x, current.y + 1), BlockDir.Down)) FindRoute(new Point(current.x, current.y + 1));

                    break;

                case BlockDir.Down:

                    if (CheckRouteOpened(new Point(current.x + 1, current.y), BlockDir.Right)) FindRoute(new Point(current.x + 1, current.y));
                    if (CheckRouteOpened(new Point(current.x, current.y + 1), BlockDir.Down)) FindRoute(new Point(current.x, current.y + 1));
                    if (CheckRouteOpened(new Point(current.x - 1, current.y), BlockDir.Left)) FindRoute(new Point(current.x - 1, current.y));

                    break;

                case BlockDir.Left:

                    if (CheckRouteOpened(new Point(current.x, current.y + 1), BlockDir.Down)) FindRoute(new Point(current.x, current.y + 1));
                    if (CheckRouteOpened(new Point(current.x - 1, current.y), BlockDir.Left)) FindRoute(new Point(current.x - 1, current.y));
                    if (CheckRouteOpened(new Point(current.x, current.y - 1), BlockDir.Up)) FindRoute(new Point(current.x, current.y - 1));

                    break;
            }
        }
    }

    private bool CheckRouteOpened(Point next, BlockDir dir)
    {
        // Neighbours outside columns 0..7 or rows 0..5 count as closed, which keeps the list
        // indexing in range.
        bool isOutOfRange = (next.x < 0 || next.x > countColumn - 1 || next.y < 0 || next.y > countRow - 1) ;
        if (isOutOfRange) return false;

        // dir is the direction of travel, which the neighbour block uses to decide whether flow
        // may enter from that side.
        return blocks[next.x][next.y].CheckRouteOpened(dir);
    }

    private GameObject GetBlockPrefabs(BlockType type)
    {
        switch (type)
        {
            case BlockType.threeWayBlock:
                return threeWayBlock;
            case BlockType.fourWayBlock:
                return fourWayBlock;
            case BlockType.pointBlock:
                return pointBlock;
        }

        // Only reached for a value outside the three BlockType members.
        return null;
    }

    private void InitVisit()
    {
        // A fresh array so each flood starts with no block visited.
        infoVisit = new bool[countRow, countColumn];

        for (int x = 0; x < countColumn; x++)
        {
            for (int y = 0; y < countRow; y++)
            {
                infoVisit[y, x] = false;
            }
        }
    }
}
