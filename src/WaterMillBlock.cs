/*
 * A water-mill block that, once given a direction, can be rotated in 90° clockwise steps and
 * reports the route closed for an incoming direction equal to its own. A block left at Default
 * stays open and reports every route open.
 */
using System;
using UnityEngine;

public class WaterMillBlock : MonoBehaviour
{
    [SerializeField]
    GameObject waterOn;
    [SerializeField]
    GameObject waterOff;

    public Transform trans;
    private const float degreeRotateBlock = -90;

    public WaterMill.BlockDir dirBlock = WaterMill.BlockDir.Default;
    public bool IsOpen = true;

    public void Init(WaterMill.BlockDir dir = WaterMill.BlockDir.Default)
    {
        trans = GetComponent<Transform>();

        if (dir == WaterMill.BlockDir.Default)
            return;

        dirBlock = dir;
        // Setting IsOpen to false is what lets Rotate turn this block.
        IsOpen = false;

        SetWaterState(true);
        SetRotation();
    }

    public void Rotate()
    {
        if (IsOpen)
            return;

        int index = Convert.ToInt32(dirBlock);

        index++;
        // Cycles the four directions: from 3, the index becomes 4 and wraps to 0.
        index %= 4;

        dirBlock = (WaterMill.BlockDir)index;

        SetRotation();
    }

    private void SetRotation()
    {
        int index = Convert.ToInt32(dirBlock);

        // Each step turns -90° about z, so index 2 faces -180.
        trans.localRotation = Quaternion.Euler(0, 0, index * degreeRotateBlock);
    }

    // 일단은 꺼졌다 켜졌다..
    public void SetWaterState(bool water)
    {
        // Both are cleared first so exactly one of the two water visuals ends up active.
        waterOn.SetActive(false);
        waterOff.SetActive(false);
        if (water)
            waterOn.SetActive(true);
        else
            waterOff.SetActive(true);
    }

    // 정보받은거가 자기가 가는 해당 길이면
    public bool CheckRouteOpened(WaterMill.BlockDir toThisBlock)
    {
        // 디폴트면
        if (dirBlock == WaterMill.BlockDir.Default)
            return true;

        if (toThisBlock == dirBlock)
            return false;

        return true;
    }

    public bool CheckWaterFlow()
    {
        return waterOn.activeSelf;
    }
}
