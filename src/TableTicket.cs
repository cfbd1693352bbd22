/*
 * Runs a ticket-sorting minigame. One ticket per ticketInfo entry is scattered at a random
 * position with a shuffled sorting order, and the player drags tickets into three boxes. A press
 * picks the top-most ticket under the pointer and brings it to the front. A release either places
 * the ticket in the box it reports or sends it back to where the drag began. The minigame
 * completes when each box holds a ticket of the box's heading type whose times equal that type's
 * answerInfo entry; the reset button rebuilds everything through Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class TableTicket : MinigameBase
{
    [Header("TableTicket")]
    public GameObject prefabTicket;
    public Transform parent;

    public MovingObject movingObject;
    public enum TicketHeadingType
    {
        Rothem,
        Eva,
        Molly
    }
    [System.Serializable]
    public struct HeadingType
    {
        public TicketHeadingType type;
        public Sprite img;
        public string departureStation;
        public string arrivalStation;
    }
    [System.Serializable]
    public struct TimeInfo
    {
        public TicketHeadingType type;
        public string departureTime;
        public string arrivalTime;
    }
    
    [SerializeField]
    private HeadingType[] ticketType = new HeadingType[3];
    [SerializeField]
    private TimeInfo[] ticketInfo = new TimeInfo[13];
    [SerializeField]
    private TimeInfo[] answerInfo = new TimeInfo[3];


    public TableTicketBox[] ticketBox = new TableTicketBox[3];

    private Dictionary<TicketHeadingType, HeadingType> TicketType = new Dictionary<TicketHeadingType,HeadingType>();
    private Dictionary<TicketHeadingType, TimeInfo> Answer = new Dictionary<TicketHeadingType, TimeInfo>();
    /// <summary>
    /// Shuffled sorting orders 10 to 22, one per ticket.
    /// </summary>
    private List<int> sortingOrder = new List<int>();
    private void Awake()
    {
        // Type keys must be unique within each array, since Dictionary.Add throws on a duplicate
        // key.
        TicketType.Clear();
        for (int i = 0; i < ticketType.Length; i++)
            TicketType.Add(ticketType[i].type, ticketType[i]);

        Answer.Clear();
        for (int i = 0; i < answerInfo.Length; i++)
            Answer.Add(answerInfo[i].type, answerInfo[i]);

        Init();
    }

    void Init()
    {
        for (int j = 0; j < ticketBox.Length; j++)
        {
            ticketBox[j].IsOnTicket = false;
            ticketBox[j].currentTicket = null;
        }

        sortingOrder.Clear();
        // Fills the list with 10 to 22 and shuffles it, so each ticket gets a distinct random
        // starting depth.
        for (int i = 10; i < 23; i++) sortingOrder.Add(i);
        sortingOrder = shuffle(sortingOrder);
        // Removes the tickets of the previous round before the new ones are made.
        for (int i = 0; i < parent.childCount; i++)
            Destroy(parent.GetChild(i).gameObject);
        for (int i = 0; i < ticketInfo.Length; i++)
        {
            CreateTicket(ticketInfo[i],i);
        }
    }

    void Update()
    {
        HandleInput();
    }
    protected override void HandleInput()
    {
        // Input is ignored once done. A press starts a drag only when none is in progress and the
        // pointer is not on touch UI, and only a release during a drag ends it.
        if (IsDone) return;
        if (Input.GetMouseButtonDown(0) && !mouseState && !CheckingTouchUI())
        {
            OnClickStart();
        }
        else if (Input.GetMouseButtonUp(0) && mouseState)
        {
            OnClickEnd();
        }
        OnDrag();
    }
    protected override void OnClickStart()
    {
        target = GetClickedObject(Input.mousePosition);
        if (target == null) return;
        // 컨트롤버튼이 아닌가?
        if (target.name == "CH1_ResetBtn")
        {
            // The reset button restarts the round and clears target so that no drag starts.
            Init();
            target = null;
            return;
        }
        oriPos = target.transform.position;
        offset = oriPos - Camera.main.ScreenToWorldPoint(
                        new Vector3(Input.mousePosition.x,
                                    Input.mousePosition.y,
                                    -Camera.main.transform.position.z)
                                    );
        TableTicketTrainTicket ticket = target.GetComponent<TableTicketTrainTicket>();
        // Brings the picked ticket to the top and takes it out of any box it was in, so that box
        // is free while the ticket moves.
        SetSortingOrder(ticket);
        if(ticket.currentBox != null) {
            ticket.currentBox.RemoveChild();
        }
        ticket.IsDraging = true;
        mouseState = true;
    }
    protected override void OnDrag()
    {
        if (!mouseState || target == null) return;


        var mousePos = new Vector3(Input.mousePosition.x,
                            Input.mousePosition.y,
                            -Camera.main.transform.position.z);

        curPos = Camera.main.ScreenToWorldPoint(mousePos) + offset;
        target.transform.position = curPos;
    }
    protected override void OnClickEnd()
    {
        TableTicketTrainTicket ticket = target.GetComponent<TableTicketTrainTicket>();
        // A ticket released over no box stays where it was dropped.
        if(ticket.currentBox != null) {
            // When the box's CheckingTicket returns false, the ticket glides to the box, is set as
            // its child and records the box as parentBox; then the answer is checked.
            if(!ticket.currentBox.CheckingTicket()) {
                movingObject.ActionMove(ticket.transform,ticket.currentBox.transform.position,false);
                ticket.currentBox.SetChild(ticket);
                ticket.parentBox = ticket.currentBox;
                if (CheckingAnswer() && !IsDone) CompleteMinigame();
            } else {
                //뒤로
                if(ticket.parentBox != null && ticket.parentBox.transform.position == oriPos) {
                    //원래 있던 박스로 다시넣어주기
                    ticket.parentBox.SetChild(ticket);
                }
                // oriPos is the ticket's position at the press, so the ticket glides back to where
                // the drag began.
                movingObject.ActionMove(ticket.transform,oriPos,false);
            }
        }
        ticket.IsDraging = false;
        mouseState = false;
    }

    protected override GameObject GetClickedObject(Vector3 mousePos)
    {
        target = null;
        var worldPos = sceneCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, -sceneCam.transform.position.z));
        RaycastHit2D[] hits = Physics2D.RaycastAll(worldPos, Vector2.zero);
        // Orders start at 10, so any ticket beats 0. Among overlapping tickets, the one with the
        // highest spriteOrder, drawn on top, is picked, while the reset button wins at once.
        int max = 0;
        for (int i = 0; i < hits.Length; i++)
        {
            if(hits[i].collider.name == "CH1_ResetBtn")
            {
                target = hits[i].collider.gameObject;
                break;
            }
            else if (hits[i].collider.name == "TableTicket")
            {
                TableTicketTrainTicket ticket = hits[i].collider.GetComponent<TableTicketTrainTicket>();
                if (ticket.spriteOrder > max) {
                    target = hits[i].collider.gameObject;
                    max = ticket.spriteOrder;
                }
            }
        }
        return target;
    }
    bool CheckingAnswer() {
        for (int i = 0;i < ticketBox.Length;++i) {
            if(ticketBox[i].currentTicket == null) return false;
            // A box fails if it is empty, holds a ticket of another heading type, or holds a
            // ticket whose times differ from Answer for the box's type.
            if(ticketBox[i].type != ticketBox[i].currentTicket.GetHeadingType()) return false;
            if(Answer[ticketBox[i].type].departureTime != ticketBox[i].currentTicket.GetDepartureTime()) return false;
            if(Answer[ticketBox[i].type].arrivalTime != ticketBox[i].currentTicket.GetArrivalTime()) return false;
        }
        return true;
    }
    #region Init
    void CreateTicket(TimeInfo info,int order)
    {
        GameObject ticketObject = Instantiate(prefabTicket, GetRandomPos(), Quaternion.identity, parent);
        // This fixed name is what GetClickedObject looks for.
        ticketObject.name = "TableTicket";
        TableTicketTrainTicket ticket = ticketObject.GetComponent<TableTicketTrainTicket>();
        ticket.Init(TicketType[info.type], info.departureTime, info.arrivalTime, sortingOrder[order]);
    }
    Vector3 GetRandomPos()
    {
        // Draws points until one falls outside the corner where x is at least 3.23 and y is at
        // most -0.57.
        Vector3 pos = new Vector3(Random.Range(-1.29f, 4.01f), Random.Range(0.14f, -1.58f), 0);
        while (pos.x >= 3.23f && pos.y <= -0.57f)
        {
            pos = new Vector3(Random.Range(-1.29f, 4.01f), Random.Range(0.14f, -1.58f), 0);
        }
        return pos;
    }
    /// <summary>
    /// Moves random elements one at a time into a new list, emptying source, so the caller keeps
    /// the returned list. Remove drops the first equal value, which is the chosen one because the
    /// values are distinct.
    /// </summary>
    List<int> shuffle(List<int> source)
    {
        List<int> shuffled = new List<int>();
        int index = 0;
        while (0 < source.Count)
        {
            index = Random.Range(0, source.Count);
            shuffled.Add(source[index]);
            source.Remove(source[index]);
        }
        return shuffled;
    }
    #endregion

    /// <summary>
    /// Shifts every ticket drawn above the picked one down by one and puts the picked ticket at 23.
    /// Example: with orders 10 to 22, picking 15 turns 16..22 into 15..21, and the picked ticket
    /// becomes 23.
    /// </summary>
    void SetSortingOrder( TableTicketTrainTicket current) {
        for (int i = 0; i < parent.childCount; i++) {
            TableTicketTrainTicket ticket = parent.GetChild(i).GetComponent<TableTicketTrainTicket>();
            if(current.spriteOrder < ticket.spriteOrder) {
                ticket.SetSortingOrder(ticket.spriteOrder - 1);
            }
        }
        current.SetSortingOrder(10 + 13);
    }
}
