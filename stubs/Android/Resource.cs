// Stand-in for the framework resources of Mono.Android (Android.Resource.*) that the app names.
namespace Android
{
    public partial class Resource
    {
        public partial class Attribute
        {
            public const int StateActivated = 0x010102fe;
            public const int StateChecked = 0x010100a0;
        }

        public partial class Id
        {
            public const int Home = 0x0102002c;
            public const int Text1 = 0x01020014;
            public const int Content = 0x01020002;
        }

        public partial class Layout
        {
            public const int SimpleDropDownItem1Line = 0x0109000a;
            public const int SimpleListItem1 = 0x01090003;
            public const int SimpleSpinnerDropDownItem = 0x01090009;
            public const int SimpleSpinnerItem = 0x01090008;
        }
    }
}
