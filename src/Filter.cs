/*
 * Contracts for filtering a card list passed by reference, comparing two cards, and testing
 * weapons.
 */
using System.Collections.Generic;

public interface ICardFilter
{
	void RunFilter( ref List< int > kCardList );
}

public interface ICardComparer
{
	bool Compare( int nFrontGuid , int nBackGuid , ref bool bCanSwap );
}

public interface IMagicWeaponFilter
{
	bool Filter( MagicWeapon weapon );
}
