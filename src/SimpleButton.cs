/*
 * Base for button scripts; Unity adds the required UIButton, UIButtonScale and BoxCollider
 * components.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
[RequireComponent(typeof(UIButtonScale))]
[RequireComponent(typeof(BoxCollider))]
public class SimpleButton : MonoBehaviour
{
}
