/*
 * One envelope breakpoint, an integer time and level, mutable so converters can rescale it in
 * place.
 */
namespace Quaneno.Audio.Idb2
{
    public class EnvRawData
    {
        public int Time { get; set; }
        public int EnvValue { get; set; }

        public EnvRawData() { } // for xml serializer

        public EnvRawData(int time, int env)
        {
            Time = time;
            EnvValue = env;
        }

        /// <summary>
        /// Used where a point must be shifted without changing the stored list.
        /// </summary>
        public EnvRawData Clone()
        {
            return new EnvRawData() { Time = this.Time, EnvValue = this.EnvValue };
        }

        public override string ToString()
        {
            return string.Format("[Time:{0}][EnvValue:{1}]", Time, EnvValue);
        }
    }
}
