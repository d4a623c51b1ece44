// Stand-in for UnityEngine.Gyroscope: the rotation rate comes from Engine.GyroRotationRate.
namespace UnityEngine
{
    public class Gyroscope
    {
        internal Gyroscope() { }
        public bool enabled { get; set; }
        public Vector3 rotationRateUnbiased => Engine.GyroRotationRate;
    }
}
