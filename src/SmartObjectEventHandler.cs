/// <summary>An event of a smart object, with the object that raised it.</summary>
public delegate void SmartObjectEventHandler(SmartObjectBase sender);
