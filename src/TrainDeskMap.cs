/*
 * A route puzzle on a 16-by-20 grid of map points. The player extends a pinned route from a fixed
 * start by clicking points in a straight line with no other point between them, and clicks an
 * already pinned point to cut the route back to it. Init registers each point by the row and
 * column in its name, fills the eight-point answer, and pins the start. Update checks the route
 * against the answer, handles input and redraws the LineRenderer through the pinned points in
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class TrainDeskMap : MinigameBase
{
    [Header("TrainDeskMap")]
    public LineRenderer LR;

    public DeskMapPoint[, ] mapPoints = new DeskMapPoint[16, 20]; // 16x20 column
    private List<DeskMapPoint> currentRoute = new List<DeskMapPoint>();

    public DeskMapPoint startMapPoint;

    public DeskMapPin scriptDeskMapPin;

    public GameObject[] pointObjs;

    /// <summary>
    /// The maximum route length. It is also the length the route must reach before CheckingAnswer
    /// compares it.
    /// </summary>
    const int totalPin = 8;

    public struct Point {
        public int row, column;
        public Point(int _row, int _column) {
            row = _row;
            column = _column;
        }
    }

    /// <summary>
    /// Expected route in order, as (row, column) pairs; answerRoute[0] matches the start point
    /// pinned in Init.
    /// </summary>
    List<Point> answerRoute = new List<Point>();

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        for (int i = 0; i < pointObjs.Length; i++)
        {
            int x, y;
            // Object names are expected as "prefix_row_column", e.g. "P_3_9" registers at
            // mapPoints[3, 9].
            GetPosIndexFromString(pointObjs[i].gameObject.name, out x, out y);
            var script = pointObjs[i].GetComponent<DeskMapPoint>();
            script.Init(x, y);
            mapPoints[x, y] = script;
        }

        answerRoute.Add(new Point(3, 4));
        answerRoute.Add(new Point(3, 9));
        answerRoute.Add(new Point(6, 9));
        answerRoute.Add(new Point(13, 9));
        answerRoute.Add(new Point(13, 7));
        answerRoute.Add(new Point(9, 7));
        answerRoute.Add(new Point(9, 11));
        answerRoute.Add(new Point(9, 16));

        // The route therefore always starts non-empty, which CheckingCorrectPoint relies on when
        // it reads the last element; truncation never removes index 0.
        SetPinOnPoint(mapPoints[3, 4]);
    }

    protected void Update()
    {

        if (IsDone) return;

        // The answer is checked before this frame's input, so a completing click is detected on
        // the next frame.
        if (IsDone == false) {
            if (CheckingAnswer()) {
                CompleteMinigame();
            }
        }

        HandleInput();

        DrawLine();
    }

    private bool CheckingAnswer() {
        if (currentRoute.Count < totalPin) return false;

        for (int i = 0; i < currentRoute.Count; i++) {
            // Compares each pinned point's coordinates with the answer at the same index, so the
            // points must be visited in the listed order.
            if (!currentRoute[i].point.Equals(answerRoute[i])) return false;
        }

        return true;
    }

    protected override void HandleInput() {

        if (Input.GetMouseButtonDown(0) && !mouseState) {
            OnClickStart();
        } else if (Input.GetMouseButtonUp(0) && mouseState) {
            OnClickEnd();
        }

    }

    protected override void OnClickEnd() {

        mouseState = false;

        if (null != target)
        {
            // Releasing over anything but a map point changes nothing.
            if (!target.CompareTag("TrainDeskMapPoint")) return;

            DeskMapPoint script = target.GetComponent<DeskMapPoint>();

            // Clicking a pinned point removes every pin after it, last first, leaving the clicked
            // point as the route's end; clicking the end point removes nothing.
            if (currentRoute.Contains(script))
            {
                int indexOfScript = currentRoute.IndexOf(script);
                int currentIndex = currentRoute.Count - 1;

                while (currentIndex > indexOfScript) {
                    SetPinOffPoint(currentRoute[currentIndex]);
                    PlayGameEFX("SetPin");
                    currentIndex--;
                }

            }
            else
            {
                // Because pinned points are excluded above, the route never holds the same point
                // twice, so Remove in SetPinOffPoint always removes the right entry.
                if (CheckingCorrectPoint(script.point.row, script.point.column) && currentRoute.Count < totalPin)
                {
                    SetPinOnPoint(script);

                    PlayGameEFX("SetPin");
                }
            }

        }

    }

    private void GetPosIndexFromString(string posName, out int x, out int y)
    {
        var posSplit = posName.Split('_');
        // Convert.ToInt32 throws on a non-numeric part, and values outside 0..15 and 0..19 make
        // the later array store throw.
        x = System.Convert.ToInt32(posSplit[1]);
        y = System.Convert.ToInt32(posSplit[2]);
    }

    private void DrawLine()
    {
        // Recomputed every frame so added or removed pins show at once.
        LR.positionCount = currentRoute.Count;

        for (int i = 0; i < currentRoute.Count; i++)
        {
            LR.SetPosition(i, currentRoute[i].trans.position);
        }
    }

    /// <summary>
    /// Accepts a point only if it shares a row or column with the route's last point and no
    /// registered point lies strictly between them. Example: last (3,4), clicked (3,9) checks
    /// mapPoints[3,5] through [3,8]; if all are null it returns true.
    /// </summary>
    private bool CheckingCorrectPoint(int pointRow, int pointColumn)
    {
        int row = currentRoute[currentRoute.Count - 1].point.row;
        int column = currentRoute[currentRoute.Count - 1].point.column;

        // Rejects the end point itself and any point that shares neither row nor column.
        if (row == pointRow && column == pointColumn) return false;

        if (row != pointRow && column != pointColumn) return false;

        if (row == pointRow)
        {
            if (column > pointColumn)
            {
                int i = pointColumn + 1;

                while (i < column)
                {
                    if (mapPoints[row, i] != null) return false;
                    i++;
                }
            }
            else
            {
                int i = column + 1;

                while (i < pointColumn)
                {
                    if (mapPoints[row, i] != null) return false;
                    i++;
                }
            }
        }
        else
        {
            if (row > pointRow)
            {
                int i = pointRow + 1;

                while (i < row)
                {
                    if (mapPoints[i, column] != null) return false;
                    i++;
                }
            }
            else
            {
                int i = row + 1;

                while (i < pointRow)
                {
                    if (mapPoints[i, column] != null) return false;
                    i++;
                }
            }
        }

        return true;
    }

    private void SetPinOnPoint(DeskMapPoint point)
    {
        currentRoute.Add(point);

        // Each pin placed or removed is reported to scriptDeskMapPin, keeping its count in step
        // with the route.
        scriptDeskMapPin.UsePin();
        point.obj.SetActive(true);

    }

    private void SetPinOffPoint(DeskMapPoint point)
    {
        point.obj.SetActive(false);

        scriptDeskMapPin.UnusePin();
        currentRoute.Remove(point);
    }
}
