namespace csDelaunay
{
	/// <summary>
	/// A 2D point of floats, the coordinate type of the triangulation.
	/// </summary>
	public struct Vector2f
	{
		public float x;
		public float y;

		public Vector2f(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
