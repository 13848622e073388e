/*
 * Makes local label names unique with a counter: with serialNumber 3, ManglingName("loop") gives
 * "-loop-3"; IncreaseSerialNumber moves on to the next number and ResetNumber returns it to 0.
 */
namespace Quaneno.Assembly.Asm.Service.details {
    internal class CheapLocalLabelService : ICheapLocalLabelService {
        private int serialNumber;

        public void IncreaseSerialNumber() {
            serialNumber++;
        }

        public string ManglingName(string labelName) {
            return $"-{labelName}-{serialNumber}";
        }

        public void ResetNumber() {
            serialNumber = 0;
        }
    }
}
