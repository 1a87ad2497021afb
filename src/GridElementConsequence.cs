/*
 * Flags and a damage value carried by each GridElement; plating turns both ignore flags on.
 */
using UnityEngine;

public class GridElementConsequence
{
    public GridElementConsequence()
    {
    }


    public bool IgnoreDamage { get; set; }
    public bool IgnoreScore { get; set; }

    public float DamageValue { get; set; }
}
