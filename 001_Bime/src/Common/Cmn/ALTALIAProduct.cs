/*
 * Lists the product names; DoMain passes Bime's name to AppThinCmn as strings.
 */
namespace Common.Cmn {

    public enum ALTALIAProduct {
        Bime,
        BimeAgent,
        BimeAPI,
        BimeSite,
    }
}
