/*
 * A named kind of OuterPlant that adds nothing to it.
 */
using UnityEngine;

public class Tree : OuterPlant
{
}
