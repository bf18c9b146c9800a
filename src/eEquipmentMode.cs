// The two pages of the armoury: equip or buy weapons, and upgrade the owned ones.
public enum eEquipmentMode
{
	Equip,
	Upgrade
}
