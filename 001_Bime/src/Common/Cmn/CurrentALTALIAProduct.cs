/*
 * Fixes the current product as the compile-time constant Bime.
 */
namespace Common.Cmn {

    public static class CurrentALTALIAProduct {
        public const ALTALIAProduct Value = ALTALIAProduct.Bime;
    }
}
