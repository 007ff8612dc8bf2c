/*
 * Item icon type that adds no members and takes all its behavior from UIIconBase.
 */
using UnityEngine;

public class UIItemIcon : UIIconBase
{
}
