/*
 * Base for patch types, holding a settable name and numeric id.
 */
namespace Quaneno.Md2FileConverter
{
    abstract class Patch
    {
        public string Name { get; set; }
        public int  Id { get; set; }

        protected Patch(int id, string name)
        {
            this.Name = name;
            this.Id = id;
        }
    }
}
