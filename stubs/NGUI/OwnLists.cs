// Small working replacement for NGUI (not to be had here): helper for the widgets' lists.
// The engine stand-in's Instantiate copies a component field by field, so a copy would share its
// original's lists (onClick, onChange…); Unity gives each copy its own. A widget asks this, when
// it hands out a list, whether it is such a copy, and then takes a copy of the list for itself.

/// <summary>Knows which component it was made for; a field-by-field copy still points at the original.</summary>
internal sealed class OwnLists
{
	private readonly object mOwner;

	internal OwnLists(object owner)
	{
		mOwner = owner;
	}

	/// <summary>True, once, when the component holding the guard is a copy of another.</summary>
	internal static bool isCopy(ref OwnLists guard, object component)
	{
		if (guard != null && ReferenceEquals(guard.mOwner, component))
			return false;
		guard = new OwnLists(component);
		return true;
	}
}
