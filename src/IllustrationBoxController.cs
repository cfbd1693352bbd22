/*
 * Holds one Inspector-linked illustration Image and no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class IllustrationBoxController : MonoBehaviour {

	//Illustration
    [SerializeField]
    public Image IllustrationImage;                 //일러스트 이미지
}
