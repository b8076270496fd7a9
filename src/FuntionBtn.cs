/*
 * Each frame turns kBtn so that its forward axis points at kCamera's position.
 */
using UnityEngine;

public class FuntionBtn : MonoBehaviour 
{
    //按鈕面向攝影機
    public GameObject kCamera;
    public GameObject kBtn;

    private void Start () {
    }

    private void Update () {
        kBtn.transform.LookAt (kCamera.transform);
    }
}
