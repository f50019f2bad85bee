namespace csDelaunay{
	
	/// <summary>
	/// ICoord interface for all objects that can be projected on the map.
	/// </summary>
	public interface ICoord {
		
		/// <summary>
		/// The position on the map that the triangulation uses.
		/// </summary>
		Vector2f Coord { get; set;}
		
	}
}
