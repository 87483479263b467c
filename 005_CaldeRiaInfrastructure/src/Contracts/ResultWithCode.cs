/*
 * Pairs a ResultCode with optional reference-type data, and a default-built result is
 * GeneralFailure with null data. IsSuccess checks only the code, while IsSuccessWithData also
 * requires non-null Data.
 */
namespace CaldeRia.Infrastructure.Contracts
{
    public class ResultWithCode<T> where T : class
    {
        public ResultWithCode(ResultCode resultCode = ResultCode.GeneralFailure, T data = null)
        {
            this.ResultCode = resultCode;
            this.Data = data;
        }

        public ResultCode ResultCode { get; set; }

        public T Data { get; set; }

        public bool IsSuccess
        {
            get { return ResultCode == ResultCode.Success; }
        }

        public bool IsSuccessWithData
        {
            get { return ResultCode == ResultCode.Success && Data != null; }
        }
    }
}
