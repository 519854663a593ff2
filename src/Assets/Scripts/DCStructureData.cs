/// <summary>
/// A serializable record read from JSON under the name DCStructureData. It holds a structure's
/// display text, fill time, which resources it produces and at what rates, its build costs, its
/// build time and its unlocking level.
/// </summary>
[System.Serializable]
[JsonFx.Json.JsonName("DCStructureData")]
public class DCStructureData{
    public string structureId;
    public string displayName;
    public string flavorText;
    public string unlockedPet;

    public float secondsFillTime;

    public bool canProduceCoralReefs = true;
    public bool canProduceShells;
    public bool canProducePearls;

    public int coralReefProdRate;
    public int shellProdRate;
    public int pearlProdRate;

    public int coralReefCost;
    public int shellCost;
    public int pearlCost;
    public int goldCost;

    public float buildTimeInSeconds;
    public int unlockingLevel;

    /// <summary>
    /// True when at least two of the three produce flags are set; for example coral reefs plus
    /// shells gives true, and pearls alone gives false.
    /// </summary>
    public bool DoesProduceMoreThanOneResource() {
        if ( canProduceCoralReefs && canProducePearls ) {
            return true;
        }
        if ( canProducePearls && canProduceShells ) {
            return true;
        }
        if ( canProduceCoralReefs && canProduceShells ) {
            return true;
        }
        return false;
    }

}
