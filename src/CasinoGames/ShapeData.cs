namespace CasinoGames
{
    /// <summary>
    /// A quiz shape and its colour.
    /// </summary>
    [System.Serializable]
    public class ShapeData
    {
        public Shapes shape;
        public ShapeColor color;
    }
}
