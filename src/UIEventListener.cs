/*
 * Click relay: Get finds or adds the listener on an object, and each pointer click on that object
 * calls onClick with that object.
 */
using System;
using MMO.Framework;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raises onClick when its object is clicked.
/// </summary>
public class UIEventListener : MonoBehaviour, IPointerClickHandler
{
    public Action<GameObject> onClick;

    public static UIEventListener Get(GameObject go)
    {
        return go.GET<UIEventListener>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
