/*
 * Holds a TextMeshPro field and a shared material; Awake is empty.
 */
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
public class LevelText : MonoBehaviour
{
    private TextMeshPro levelText;
    private static Material levelMaterial;

    void Awake()
    {
    }
}
