/*
 * Holds up to five price pins, keeps their sum, and lays them out in a row sorted by price,
 * highest first. CheckingAnswer passes when the sum equals answerExpense.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TradeObject : MonoBehaviour
{
    private const float distanceX = 0.428f;

    public Transform firstPinTrans;
    public List<TradePin> Pins;

    private int totalExpenses = 0;
    public int answerExpense = 0;

    private int maxPin = 5;

    public void AddPin(TradePin add)
    {
        if(Pins.Count >= maxPin)
        {
            // Over capacity, the new pin is destroyed rather than added, so the sum is unchanged.
            Destroy(add.gameObject);
            return;
        }

        totalExpenses += add.Expenses;
        Pins.Add(add);
        SortPins();
        ArrangementPins();
    }

    public void ReMovePin(TradePin remove)
    {
        if (!Pins.Contains(remove))
            return;

        totalExpenses -= remove.Expenses;
        Pins.Remove(remove);
        Destroy(remove.gameObject);
        SortPins();
        ArrangementPins();
    }

    private static Comparison<TradePin> byExpenseDescending = new Comparison<TradePin>((TradePin a, TradePin b) =>
    {
        // List.Sort is unstable, so pins with equal expenses may swap places.
        return b.Expenses.CompareTo(a.Expenses);
    });

    private void SortPins()
    {
        Pins.Sort(byExpenseDescending);
    }

    private void ArrangementPins()
    {
        float spaceX = 0;
        for(int i =0; i <Pins.Count; i++)
        {
            // Pins sit 0.428 apart from the first anchor at z 0. Expenses 30, 10 and 20 sort to
            // 30, 20, 10 at offsets 0, 0.428 and 0.856.
            Pins[i].transform.position = new Vector3(firstPinTrans.position.x + spaceX, firstPinTrans.position.y, 0);
            spaceX += distanceX;
            
        }
    }

    public void Initialize()
    {
        for(int i = 0; i <Pins.Count; i++)
        {
            Destroy(Pins[i].gameObject);
        }

        Pins.Clear();
        totalExpenses = 0;
    }

    public bool CheckingAnswer()
    {
        return totalExpenses == answerExpense;
    }

    
}
