/*
 * Pairs a numeric id with a name. Both are set once in the constructor through private setters
 * that go through the base model's SetProperty.
 */
using WPF.Base;

namespace FMB.WpfCore.InternalStatuses
{
    public class LlsSensor : Model
    {
        private int _id;
        private string _name;

        public LlsSensor(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id
        {
            get => _id;
            private set => SetProperty(ref _id, value);
        }

        public string Name
        {
            get => _name;
            private set => SetProperty(ref _name, value);
        }
    }
}
