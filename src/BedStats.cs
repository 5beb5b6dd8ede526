/*
 * Holds a bed's numeric id and item name as inspector-editable fields.
 */
using UnityEngine;

public class BedStats : MonoBehaviour 
{
    public int bedID;
    public string itemName;
}
