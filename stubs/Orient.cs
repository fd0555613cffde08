// Stand-in for the controller library's Orient: a robot orientation quaternion and its conversion
// to and from Euler angles in degrees, z-y-x order (R = Rz(z) * Ry(y) * Rx(x)).
using System;

namespace DRAVEVIO.Robotics.Controllers.RapidDomain
{
    public class Orient
    {
        // Q1 is the scalar part; Q2, Q3, Q4 the vector part.
        public double Q1 { get; set; }
        public double Q2 { get; set; }
        public double Q3 { get; set; }
        public double Q4 { get; set; }

        public void ToEulerAngles(out double x, out double y, out double z)
        {
            double sinY = Math.Max(-1.0, Math.Min(1.0, 2 * (Q1 * Q3 - Q4 * Q2)));
            x = Degrees(Math.Atan2(2 * (Q1 * Q2 + Q3 * Q4), 1 - 2 * (Q2 * Q2 + Q3 * Q3)));
            y = Degrees(Math.Asin(sinY));
            z = Degrees(Math.Atan2(2 * (Q1 * Q4 + Q2 * Q3), 1 - 2 * (Q3 * Q3 + Q4 * Q4)));
        }

        public void FillFromEulerAngles(double x, double y, double z)
        {
            double cx = Math.Cos(Radians(x) / 2), sx = Math.Sin(Radians(x) / 2);
            double cy = Math.Cos(Radians(y) / 2), sy = Math.Sin(Radians(y) / 2);
            double cz = Math.Cos(Radians(z) / 2), sz = Math.Sin(Radians(z) / 2);
            Q1 = cx * cy * cz + sx * sy * sz;
            Q2 = sx * cy * cz - cx * sy * sz;
            Q3 = cx * sy * cz + sx * cy * sz;
            Q4 = cx * cy * sz - sx * sy * cz;
        }

        private static double Degrees(double radians)
        {
            return radians * 180 / Math.PI;
        }

        private static double Radians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
