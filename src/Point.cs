namespace Algorithms {
    // A cell of the level grid: X and Y are its indices.
    public struct Point {
        public int X, Y;
        public static readonly Point Zero = new Point(0, 0);

        public Point(int x, int y) {
            X = x;
            Y = y;
        }

        // Both 0: "no point".
        public bool Empty {
            get { return X == 0 && Y == 0; }
        }

        public void inverse() {
            X = -X;
            Y = -Y;
        }

        public void swap() {
            int t = X;
            X = Y;
            Y = t;
        }

        public static Point operator +(Point a, Point b) {
            return new Point(a.X + b.X, a.Y + b.Y);
        }

        public static Point operator -(Point a, Point b) {
            return new Point(a.X - b.X, a.Y - b.Y);
        }
    }
}
