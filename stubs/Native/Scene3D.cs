// Stand-in for the native scene of the renderer (SnapshotLib): an unmanaged struct that holds
// the scene's triangles in unmanaged memory, nine coordinates each.
using System;
using System.Runtime.InteropServices;

namespace SnapshotLib.Scene
{
    public unsafe struct Scene3D
    {
        private double* vertices_;
        private int count_;
        private int capacity_;

        /// <summary>An empty scene; free it with Release.</summary>
        public static Scene3D* Create()
        {
            var scene = (Scene3D*)Marshal.AllocHGlobal(sizeof(Scene3D));
            *scene = default(Scene3D);
            return scene;
        }

        public static void Release(Scene3D* scene)
        {
            if (scene->vertices_ != null)
            {
                Marshal.FreeHGlobal((IntPtr)scene->vertices_);
            }
            Marshal.FreeHGlobal((IntPtr)scene);
        }

        public int TriangleCount { get { return count_; } }

        public void AddTriangle(double ax, double ay, double az, double bx, double by, double bz,
            double cx, double cy, double cz)
        {
            if (count_ == capacity_)
            {
                capacity_ = Math.Max(16, capacity_ * 2);
                var bytes = (IntPtr)(capacity_ * 9 * sizeof(double));
                vertices_ = (double*)(vertices_ == null
                    ? Marshal.AllocHGlobal(bytes) : Marshal.ReAllocHGlobal((IntPtr)vertices_, bytes));
            }
            double* v = vertices_ + count_ * 9;
            v[0] = ax; v[1] = ay; v[2] = az;
            v[3] = bx; v[4] = by; v[5] = bz;
            v[6] = cx; v[7] = cy; v[8] = cz;
            count_++;
        }

        /// <summary>The nine coordinates of triangle i: a, b, c.</summary>
        public double* Triangle(int i)
        {
            return vertices_ + i * 9;
        }
    }
}
