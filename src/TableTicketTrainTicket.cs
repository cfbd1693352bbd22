/*
 * A draggable train ticket that shows stations and times from a heading, reports them back as
 * displayed text, and tracks which ticket box it overlaps. In English mode, the getters therefore
 * return the translated station names.
 */
using UnityEngine;
using UnityEngine.UI;

public class TableTicketTrainTicket : MonoBehaviour
{
    [SerializeField]
    private Text txtDepartureStation;
    [SerializeField]
    private Text txtArrivalStation;
    [SerializeField]
    private Text txtDepartureTime;
    [SerializeField]
    private Text txtArrivalTime;
    [SerializeField]
    private SpriteRenderer sprite;
    [SerializeField]
    private TableTicket.TicketHeadingType type;
    [SerializeField]
    private Canvas canvas;

    public int spriteOrder;

    public TableTicketBox parentBox;
    public TableTicketBox currentBox;

    public bool IsDraging;

    public void Init(TableTicket.HeadingType headingType, string _departureTime, string _arrivalTime, int order)
    {
        txtDepartureStation.text = headingType.departureStation;
        txtArrivalStation.text = headingType.arrivalStation;
        
        // In English mode, the four known station names are swapped for English ones; any other
        // name stays as set above.
        if (Core.instance.option.CurrentLanguage() == "Eng")
        {
            txtDepartureStation.text = headingType.departureStation;

            switch (headingType.departureStation)
            {
                case "로뎀":
                    txtDepartureStation.text = "Rothem";
                    break;
                case "에바":
                    txtDepartureStation.text = "Eva";
                    break;
                case "몰리":
                    txtDepartureStation.text = "Molly";
                    break;
                case "베델":
                    txtDepartureStation.text = "Bethel";
                    break;
            }

            switch(headingType.arrivalStation)
            {
                case "로뎀":
                    txtArrivalStation.text = "Rothem";
                    break;
                case "에바":
                    txtArrivalStation.text = "Eva";
                    break;
                case "몰리":
                    txtArrivalStation.text = "Molly";
                    break;
                case "베델":
                    txtArrivalStation.text = "Bethel";
                    break;
            }
        }
        

        txtDepartureTime.text = _departureTime;
        txtArrivalTime.text = _arrivalTime;
        // Sprite and heading type come from the same heading, so GetHeadingType matches the shown
        // image.
        sprite.sprite = headingType.img;
        type = headingType.type;
        SetSortingOrder(order);
    }

    public string GetDepartureStation()
    {
        return txtDepartureStation.text;
    }

    public string GetArrivalStation()
    {
        return txtArrivalStation.text;
    }

    public string GetDepartureTime()
    {
        return txtDepartureTime.text;
    }

    public string GetArrivalTime()
    {
        return txtArrivalTime.text;
    }

    public TableTicket.TicketHeadingType GetHeadingType()
    {
        return type;
    }

    public void SetSortingOrder(int order)
    {
        // Sprite and text canvas share one order, and spriteOrder keeps that order for later
        // reads.
        sprite.sortingOrder = order;
        canvas.sortingOrder = order;
        spriteOrder = order;
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        // Any overlapping box becomes currentBox; when two boxes overlap, whichever box's stay
        // callback runs last in a frame wins.
        if (collision.GetComponent<TableTicketBox>())
            currentBox = collision.GetComponent<TableTicketBox>();
    }
    public void OnTriggerExit2D(Collider2D collision)
    {
        // Any exit clears it, even one from a non-box collider; a box still overlapping is picked
        // up again on its next stay.
        currentBox = null;
    }
}
