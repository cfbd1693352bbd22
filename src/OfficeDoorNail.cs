/*
 * A nail whose remaining height, 0 to 49, is shown by its offset and reduced by hammer hits.
 * Hammer grades each hit against that height, lowers or zeroes it, and reports the grade and hit
 * value to the OfficeDoor. A hit stronger than the nail breaks it into one of three pieces chosen
 * by its height.
 */
using UnityEngine;

public class OfficeDoorNail : MonoBehaviour
{
    [SerializeField]
    private int nailValue = 0;
    [SerializeField]
    private Transform nailTrans = null;
    [SerializeField]
    private GameObject nail = null;
    [SerializeField]
    private GameObject nailBroken_S = null;
    [SerializeField]
    private GameObject nailBroken_M = null;
    [SerializeField]
    private GameObject nailBroken_L = null;
    [SerializeField]
    private OfficeDoor script = null;

    float nailHeightZero = -0.5f;
    float HeightPerValue = 0.055f;

    public int NailValue
    {
        get
        {
            return nailValue;
        }
        set
        {
            // Setting the value also moves the nail to height -0.5 + 0.055 × value, so a value of
            // 20 puts it at 0.6.
            nailValue = Mathf.Clamp(value, 0, 49);

            nailTrans.localPosition = new Vector3(0, nailHeightZero + HeightPerValue * NailValue);
        }
    }

    private void Awake()
    {
        Initialize();
        UnActive();
    }

    public void Initialize()
    {
        // Integer Random.Range excludes the upper bound, so starting heights run from 15 to 48.
        NailValue = Random.Range(15, 49);

        nail.SetActive(true);
        nailBroken_S.SetActive(false);
        nailBroken_M.SetActive(false);
        nailBroken_L.SetActive(false);
    }

    public void Active()
    {
        gameObject.SetActive(true);
    }

    public void UnActive()
    {
        gameObject.SetActive(false);
    }

    private void BreakNail()
    {
        nail.SetActive(false);

        if(NailValue < 20)
        {
            nailBroken_S.SetActive(true);
        }
        else if(NailValue < 35)
        {
            nailBroken_M.SetActive(true);
        }
        else
        {
            nailBroken_L.SetActive(true);
        }
    }

    public void Hammer(int hammerValue)
    {
        Debug.Log(NailValue.ToString() + "  " + hammerValue.ToString());
        if (NailValue < hammerValue)
        {
            BreakNail();

            script.AfterSmashing(OfficeDoor.Judgment.Miss, 0);
        }
        else if (NailValue >= hammerValue - 1 && NailValue <= hammerValue + 1)
        {
            NailValue = 0;

            script.AfterSmashing(OfficeDoor.Judgment.Perfect, 0);
        }
        else if ((NailValue - hammerValue) < 10)
        {
            NailValue -= hammerValue;

            script.AfterSmashing(OfficeDoor.Judgment.Good, hammerValue);
        }
        else
        {
            NailValue -= hammerValue;

            script.AfterSmashing(OfficeDoor.Judgment.Bad, hammerValue);
        }
    }
}
