namespace ObroVik.Data
{
    /// <summary>
    /// What a rewarded video is watched for.
    /// </summary>
    public enum RVType
    {
        RevealLetter,
        ExtraCoins
    }
}
