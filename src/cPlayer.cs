/*
 * Plain holder for a player's position, current cell, speed and cart.
 */
using UnityEngine;

public class cPlayer
{
    private Vector3 vPos;
    public cCell currentCell;
    public float fSpeed;
    public GameObject cartObject;
}
