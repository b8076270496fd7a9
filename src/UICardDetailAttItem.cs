/*
 * Component whose SetCardDetail method has an empty body and changes nothing.
 */
using UnityEngine;

public class UICardDetailAttItem : MonoBehaviour {
	public void SetCardDetail() {

	}
}
