/*
 * Runs a constellation puzzle: the player shows constellations with numbered ceiling buttons,
 * drags them by their child collider and drops them so their stars snap onto hole positions. Each
 * hole index has a list of stars. Every frame, all star sprites are hidden, and then only stars
 * that are alone in their hole are shown again. When all 38 holes hold exactly one star, the
 * minigame completes.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarSign : MinigameBase
{
    [System.Serializable]
    public class objSet
    {
        public int num;
        public GameObject Constellation;
        public GameObject btnOn;
    }
    [Header("Star Sign")]
    public objSet[] set;
    /// <summary>
    /// Maps each set's num to its set, so a button named TombCeilingBtn_3 toggles the set whose num
    /// is 3; duplicate nums make Dictionary.Add throw.
    /// </summary>
    private Dictionary<int, objSet> objectSet;
    private const int countHole = 38;

    /// <summary>
    /// One list per hole, created empty in Init; this class only reads and displays them.
    /// </summary>
    public List<StarSignStar>[] infoStarInHoles;
    public Transform[] infoHoleTrans;
    public Constellation[] infoConstellation;
    
    private void Awake()
    {
        Init();

        SetBackBtnActive(false);
    }
    void Init()
    {
        objectSet = new Dictionary<int, objSet>();
        for (int i = 0; i < set.Length; i++)
            objectSet.Add(set[i].num, set[i]);
    
        infoStarInHoles = new List<StarSignStar>[countHole];
        for (int i = 0; i < countHole; i++)
            infoStarInHoles[i] = new List<StarSignStar>();

        for (int i = 0; i < infoConstellation.Length; i++)
            infoConstellation[i].Init();
    }
    // Update is called once per frame
    void Update()
    {
        // Input is handled first, then the stars are cleared and redrawn from the hole lists every
        // frame.
        HandleInput();
        //set Twinkle
        ClearStars();
        TwinkleStar();
    }
    protected override void OnClickStart()
    {
        target = GetClickedObject(Input.mousePosition);
        if (target == null) return;
        string[] part = target.name.Split('_');
        if (part[0] == "Constellation")
        {
            // The offset from the pointer's world point to the object is kept so that the
            // constellation does not jump under the pointer while dragging.
            oriPos = target.transform.position;
            offset = oriPos - sceneCam.ScreenToWorldPoint(
                            new Vector3(Input.mousePosition.x, 
                                        Input.mousePosition.y, 
                                        -sceneCam.transform.position.z)
                                        );
            mouseState = true;
        }
        else if (part[0] == "TombCeilingBtn")
        {
            // The text after the underscore must parse as an int and exist as a num in objectSet.
            int num = System.Convert.ToInt32(part[1]);
            // A visible button means the constellation is hidden: show the constellation at its
            // parent's origin and hide the button. Otherwise, hide the constellation and show the
            // button again.
            if (objectSet[num].btnOn.activeSelf)
            {
                //group on

                objectSet[num].Constellation.transform.localPosition = Vector3.zero;
                objectSet[num].Constellation.SetActive(true);
                objectSet[num].btnOn.SetActive(false);
            } else
            {
                //group off

                objectSet[num].Constellation.SetActive(false);
                objectSet[num].btnOn.SetActive(true);
            }
        }
    }
    protected override void OnDrag()
    {
        if (!mouseState) return;

        var mousePos = new Vector3(Input.mousePosition.x,
                              Input.mousePosition.y,
                              -sceneCam.transform.position.z);

        curPos = sceneCam.ScreenToWorldPoint(mousePos) + offset;
        target.transform.position = curPos;
    }
    protected override void OnClickEnd()
    {
        if (target == null) {
            mouseState = false;
            return;
        }
        string[] part = target.name.Split('_');
        if (part[0] == "Constellation")
        {
            Constellation control = target.GetComponent<Constellation>();
            for (int i = 0; i < control.star.Length; i++) {
                if(control.star[i].numHole != -1) {
                    // Snaps by the first star already in a hole so that this star lands on the
                    // hole. Example: a hole at (2,1) and a star at local (0.5,0) put the
                    // constellation at (1.5,1).
                    target.transform.localPosition = infoHoleTrans[control.star[i].numHole].localPosition - control.star[i].transform.localPosition;
                    break;
                }
            }
        }
        mouseState = false;
    }
    protected override GameObject GetClickedObject(Vector3 mousePos)
    {
        target = null;
        var mouseWorldPos = sceneCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, -sceneCam.transform.position.z));
        RaycastHit2D[] hits = Physics2D.RaycastAll(mouseWorldPos, Vector2.zero);
        // A ceiling button hit wins at once; otherwise, the last hit named Collider gives its
        // parent, the draggable constellation.
        for (int i = 0; i < hits.Length; i++)
        {
            if(hits[i].collider.name.Split('_')[0] == "TombCeilingBtn")
            {
                target = hits[i].collider.gameObject;
                break;
            }
            else if (hits[i].collider.name == "Collider")
            {

                target = hits[i].collider.transform.parent.gameObject;
            }
        }
        return target;
    }
    #region FLOW
        /// <summary>
        /// Returns each hole index whose list contains the star, once per matching entry.
        /// </summary>
        public List<int> GetInfoHole(StarSignStar star)
    {

        List<int> holes = new List<int>();
        for (int i = 0; i < infoStarInHoles.Length; i++)
        {
            for (int j = 0; j < infoStarInHoles[i].Count; j++)
            {
                if (infoStarInHoles[i][j].Equals(star))
                {
                    holes.Add(i);
                }
            }
        }
        return holes;
    }
    void ClearStars()
    {
        for (int i = 0; i < infoConstellation.Length; i++)
        {
            for (int j = 0; j < infoConstellation[i].star.Length; j++)
            {
                infoConstellation[i].star[j].SR.enabled = false;
            }
        }
    }
    /// <summary>
    /// Shows the star in each hole that holds exactly one, keeps overlapping stars hidden, and
    /// counts the single-star holes. Example: 37 single holes plus one hole with two stars give 37,
    /// short of 38, so the game goes on.
    /// </summary>
    void TwinkleStar()
    {
        int complete = 0;
        for (int i = 0; i < infoStarInHoles.Length; i++)
        {
            if(infoStarInHoles[i].Count == 1)
            {
                infoStarInHoles[i][0].SR.enabled = true;
                complete++;
            }
            else if(infoStarInHoles[i].Count > 1){
                for (int j = 0; j < infoStarInHoles[i].Count; j++)
                {
                    infoStarInHoles[i][j].SR.enabled = false;
                }
            }
        }

        // The IsDone check keeps this from running again once the minigame is marked done.
        if(complete == countHole && !IsDone){
            CompleteMinigame();
        }
    }
    #endregion
}
