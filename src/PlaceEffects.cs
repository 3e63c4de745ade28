/*
 * Holds one place's id together with the ids of its effects.
 */
using System.Collections.Generic;

public class PlaceEffects {
    public int placeId;
    public List<int> effectIds;
}
