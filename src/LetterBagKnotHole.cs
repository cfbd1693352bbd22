using UnityEngine;

public class LetterBagKnotHole : MonoBehaviour
{
    //초기에 비어있는지 혹은 채워져 있는지 확인하는 변수
    public bool isEmpty = true;
    //자식 매듭 띠의 넘버를 적는 배열
    public int childKnot = -1;

    /// <summary>
    /// Awake resets both fields, overriding any inspector values.
    /// </summary>
    void Awake()
    {
        childKnot = -1;
        isEmpty = true;
    }

    public bool CheckingEmpty()
    {
        return isEmpty;
    }
    
    /// <summary>
    /// childKnot and isEmpty always change together here and in SetEmpty, keeping -1 paired with
    /// empty.
    /// </summary>
    public void SetChildKnot(int num)
    {
        childKnot = num;
        isEmpty = false;
    }

    public void SetEmpty()
    {
        childKnot = -1;
        isEmpty = true;
    }

    public int GetChildKnotNum()
    {
        return childKnot;
    }

    public void Delete()
    {
        Destroy(this.gameObject);
    }
}
