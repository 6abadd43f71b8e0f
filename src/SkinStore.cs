/*
 * Asset holding the ordered skin settings that every card indexes by skinIndex.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName ="SkinStore",menuName ="SkinSystem/SkinStore")]
public class SkinStore : ScriptableObject
{
    public List<SkinSettings> skins;
}
