/*
 * Holds a list of doubles, created empty so Data is never null.
 */
using System.Collections.Generic;

namespace Plotter.ViewModel
{
    public class TestTransformData
    {
        public List<double> Data;
        public TestTransformData()
        { 
        Data = new List<double>();
        }
    }
}
