/*
 * A slot for one train ticket of a heading type. SetChild and RemoveChild keep IsOnTicket matching
 * whether currentTicket is set.
 */
using UnityEngine;

public class TableTicketBox : MonoBehaviour
{
    public TableTicket.TicketHeadingType type;
    public bool IsOnTicket;
    public TableTicketTrainTicket currentTicket;

    public bool CheckingTicket()
    {
        return IsOnTicket;
    }

    public TableTicketTrainTicket GetChild()
    {
        return currentTicket;
    }

    public void SetChild(TableTicketTrainTicket ticket)
    {
        currentTicket = ticket;
        IsOnTicket = true;
    }

    public void RemoveChild()
    {
        currentTicket = null;
        IsOnTicket = false;
    }
}
