/*
 * Describes a collectible dish: its type, its reward, and a name and description localized from
 * the type.
 */
using UnityEngine;
using CymeLio.Localization;

namespace BrivoMex.Data
{
	[System.Serializable]
	public class DataFood 
	{
		/// <summary>
		/// The numeric values matter: PlatformServices casts 0 to 9 to this type for achievements.
		/// </summary>
		public enum Type
		{
			None = -1,

			ProtonPie,
			PlanetaryPretzel,
			TemporalTimeTart,
			CrabNebulaCroissant,
			QuantumCoffee,
			IntergalacticIceCreamSunday,
			CometCupcake,
			WormholeWaffles,
			TerrestrialTruffles,
			TitanTentacleTiramisu,
			LunarCheesecake,
			MilkywayShake,
			ConstellationCake,
			SolarSouffle,
			PulsarParfait,
			BigBangBread,
			PlutonianPopsicle,
			ChocolateCraterCake,
			IceCreamAntimatterSandwich,
			BlackDoughnutHoles
		}
		
		public Type type;
		/// <summary>
		/// The key uses the upper-cased type, so CometCupcake reads "FOOD TITLE COMETCUPCAKE";
		/// Localizer.instance must exist.
		/// </summary>
		public string name { get{ return Localizer.instance.Get( "FOOD TITLE " + type.ToString().ToUpper() ); } }
		public string description { get{ return Localizer.instance.Get( "FOOD DESCRIPTION " + type.ToString().ToUpper() ); } }
		public DataReward reward;
	}
}
