using Assets.scripts.com.sellelio.pk.service;

namespace Assets.scripts.com.sellelio.pk.manager {

	/// <summary>
	/// Values the screens share: the gold balance, the UI manager, and each shop item's icon sprite,
	/// name sprite and explanation by [tab, item] (tabs: ability, skill, character, prop).
	/// </summary>
	public class Share {

		public static int mMoney = int.Parse (ReadWriteData.RoleInfo["Money"]);
		public static UIManager mUIManager;

		public static string[,] strSprite = {
			{ "ability0", "ability1", "ability2", "ability3" },
			{ "skill0", "skill1", "skill2", "skill3" },
			{ "role0", "role1", "role2", "role3" },
			{ "prop0", "prop1", "prop2", "" } };
		public static string[,] strSpriteName = {
			{ "ability0_name", "ability1_name", "ability2_name", "ability3_name" },
			{ "skill0_name", "skill1_name", "skill2_name", "skill3_name" },
			{ "role0_name", "role1_name", "role2_name", "role3_name" },
			{ "prop0_name", "prop1_name", "prop2_name", "" } };
		public static string[,] strSpriteExplain = {
			{ "Attack up.", "Defence up.", "Speed up.", "Health up." },
			{ "Strike.", "Shield.", "Dash.", "Heal." },
			{ "Character 1.", "Character 2.", "Character 3.", "Character 4." },
			{ "Restores health.", "Double gold.", "Revives once.", "" } };
	}
}
