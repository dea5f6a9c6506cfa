/*
 * An empty Menu subclass that adds nothing to the behaviour it inherits.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class CustomizeMenuController : Menu {
}
