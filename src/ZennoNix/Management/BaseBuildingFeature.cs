/*
 * Base class for per-building features. It holds the owning building, starts out Active, and
 * offers empty Update and Reset hooks for subclasses to override.
 */
namespace ZennoNix.Management
{
    public class BaseBuildingFeature
    {
        public BaseBuildingFeature(MOBuilding building) {
            Active = true;
            Building = building;
            IxleNor.Debug.Assert(Building != null, "Building is null");
        }

        public bool Active { get; set; }
        public MOBuilding Building { get; private set; }

        public virtual void Update()
        {
        }

        public virtual void Reset()
        {
        }
    }
}
