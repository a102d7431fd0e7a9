/*
 * Plain data holders: a coordinate with a colour and owner tag, a node pairing one coordinate with
 * a type string, and a grid cell with a type string and four directional distances.
 */
using System;
using System.Windows.Forms;

namespace XsandOs
{
    struct Point
    {
        public int ptX;
        public int ptY;
        public System.Drawing.Color ptClr;
        public string ptWho;

        public Point(int X, int Y)
        {
            this.ptX = X;
            this.ptY = Y;
            this.ptClr = System.Drawing.Color.Red;
            this.ptWho = "";
        }
    }

    class Nodes
    {
        public Point NodePos;
        public String NodeType;
        public Nodes()
        {
            // The parameterless struct form skips the two-argument constructor, so ptWho starts
            // null and ptClr starts as default Color, not Red.
            NodePos = new Point();
            NodeType = " "; 
        }
    }

    class msGrid
    {
        public String gType;
        public int LDist;
        public int RDist;
        public int DDist;
        public int UDist;
        public msGrid()
        {
            gType = "Z";
            LDist = RDist = DDist = UDist = 999;
        }
    }
}
