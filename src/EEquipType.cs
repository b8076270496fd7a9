public enum EEquipType
{
	/// <summary>
	/// Values are explicit, 0 to 5.
	/// </summary>
	EQUIP_COMMON = 0,					//一般武器
	EQUIP_KNIFE = 1,					//弯刀
	EQUIP_SWORD = 2,					//剑
	EQUIP_SPEAR = 3,					//枪
	EQUIP_BOW = 4,						//弓
	EQUIP_FD_FAN = 5					//扇子
};
