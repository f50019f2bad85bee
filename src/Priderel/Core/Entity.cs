namespace Priderel.Core
{
    /// <summary>
    /// Base of all content: identified by Id, so an id-only stub equals its loaded instance.
    /// </summary>
    public abstract class Entity
    {
        public int Id { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as Entity;
            return other != null && other.GetType() == GetType() && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }
    }

    public abstract class EntityWithName : Entity
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
