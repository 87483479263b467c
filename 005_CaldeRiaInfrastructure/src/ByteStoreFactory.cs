/*
 * Builds a byte store by trying a new k first and falling back to a new c when building or
 * self-testing the k fails or throws. Thread abort and interrupt exceptions are never caught. A k
 * that fails or throws during the test is disposed before the fallback is used or the error is
 * rethrown.
 */
using System; using System.Threading; internal static class ByteStoreFactory{public static ba Create(){return TryCreateChecked()??new c();}private static ba TryCreateChecked()
{try{k store=new k();try{if(!PassesSelfTest(store)){store.Dispose();return null;}return store;}catch(Exception testError)when(!IsThreadTermination(testError)){store.Dispose();throw;}}catch(Exception error)when(!IsThreadTermination(error)){return null;}}private static bool IsThreadTermination(
Exception error){return(object)error is ThreadAbortException||(object)error is ThreadInterruptedException;}private static bool PassesSelfTest(ba store){byte[] sample=new[]
{(byte)0,(byte)130,(byte)255};for(int index=0;index<sample.Length;index++){byte value=sample[index];store.__n33fe458348b7bd0b6ad9bf8f(index,ref value);}
// After the three sample values are passed in by index, the count must be three and each read-back
// must match; after the last call the count must be zero.
if(store.__na8549c793e8bfdbc64494f05()!=sample.Length){return false;}for(int readIndex=0;readIndex<sample.Length;readIndex++){byte readValue;store.__n99f872fc7765afeb76e8e448(readIndex,
out readValue);if(readValue!=sample[readIndex]){return false;}}store.__n19fd2cbb0df8440aafc5cfc5();if(store.__na8549c793e8bfdbc64494f05()!=0){return false;}return true;}}
