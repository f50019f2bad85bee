namespace csDelaunay
{
    /// <summary>
    /// The sides of an object that are directional with regards to the Delaunay Triangulation
    /// </summary>
    public enum Winding
    {
        CLOCKWISE,
        COUNTERCLOCKWISE,
        /// <summary>
        /// NONE covers the case with no direction.
        /// </summary>
        NONE
    }

}
