namespace Dorvilin
{
    /// <summary>
    /// Sample buffer for one channel; size fixes the sample count.
    /// </summary>
    public class Channel
    {
        public int size;
        public int[] samples;
        public Channel(int size)	//Legt anhand der Parameter die Daten an
        {
            this.size = size;
            samples = new int[size];
        }
    }
}
