/*
 * Keeps a contact's name, dirty flag and four phone numbers purely in fields, with no backing
 * store, so save and delete do nothing and report success. Every member is virtual so subclasses
 * can replace any of them.
 */
namespace GoogleVoice
{
    public class BasicContact : Contact
    {
        protected bool dirty = false;
        protected string name;
        protected PhoneNumber homeNumber;
        protected PhoneNumber workNumber;
        protected PhoneNumber cellNumber;
        protected PhoneNumber gvNumber;

        /// <summary>
        /// Each phone field starts as an object built from null, so the getters return non-null
        /// values until a setter stores null.
        /// </summary>
        public BasicContact()
        {
            homeNumber = new PhoneNumber(null);
            workNumber = new PhoneNumber(null);
            cellNumber = new PhoneNumber(null);
            gvNumber = new PhoneNumber(null);
        }

        public virtual bool Dirty { set { dirty = value; } get { return dirty; } }

        public virtual string Name { set { name = value; } get { return name; } }

        public virtual PhoneNumber HomeNumber{ set { homeNumber = value; } get { return homeNumber; } }

        public virtual PhoneNumber WorkNumber { set { workNumber = value; } get { return workNumber; } }

        public virtual PhoneNumber CellNumber { set { cellNumber = value; } get { return cellNumber; } }

        public virtual PhoneNumber GVNumber { set { gvNumber = value; } get { return gvNumber; } }

        /// <summary>
        /// Nothing is persisted, so this always reports success.
        /// </summary>
        public virtual bool save() { return true; }

        public virtual bool delete() { return true; }

        /// <summary>
        /// Null fields print as empty text, so the output always carries all five labels.
        /// </summary>
        public override string ToString()
        {
            return "Name: " + (name != null ? name : "") + " home: " + (homeNumber != null ? homeNumber.ToString() : "") + " work: " + (workNumber != null ? workNumber.ToString() : "") + " cell: " + (cellNumber != null ? cellNumber.ToString() : "") + " gc: " + (gvNumber != null ? gvNumber.ToString() : "");
        }
    }
}
