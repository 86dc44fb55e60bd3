/// <summary>
/// The twenty cloth parts a fragment can come from, in the order of the model categories 1 to 20.
/// </summary>
public enum enumClothType
{
    Head = 1, Chest, Belt, Wing, Bracelet, Earing, Trouser, Jewel, Neck, Shoe,
    Weapons, Ring, Moutain, Belt_th, Amulet, Book, Flag, Dance, Shield, Hair,
}

/// <summary>
/// Shop tab ids the fragment page sends the player to; the workshop sends the same "4|33" for jewels.
/// </summary>
public enum enumMajorCategory
{
    GEM_SUIT = 4,
}

public enum enumSubCategory
{
    GEMSUIT = 33,
}
