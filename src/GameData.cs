/// <summary>
/// Five classes with no members, usable only as type names.
/// </summary>
public class Object_Chest_Template { }
public class Object_Arena { }
public class Object_UpgradeCost { }
public class SliderColorValues { }
public class Card_Info_Item { }
