/*
 * An asset with no data; NavigationMappingTemplate matches its entries against it by reference.
 */
using RG.Core.Base;
using UnityEngine;

[CreateAssetMenu(fileName = "New Input Mapping Tag", menuName = "60 Engine/Input/Gamepad/New Input Mapping Tag")]
public class InputMappingTag : RGScriptableObject {
}
