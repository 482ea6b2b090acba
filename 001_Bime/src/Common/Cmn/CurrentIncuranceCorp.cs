/*
 * Holds the current corp, read by DoMain and GetDefaultServerList; the field is not readonly, so
 * it can change at run time.
 */
namespace Common.Cmn {

    public static class CurrentIncuranceCorp {
        public static InsuranceCorp Value = InsuranceCorp.Day;
    }
}
