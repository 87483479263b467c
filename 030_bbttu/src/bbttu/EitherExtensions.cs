using System;

namespace bbttu
{
    /// <summary>
    /// Extensions.
    /// </summary>
    internal static class EitherExtensions
    {
        /// <summary>
        /// Maps the "right" value, keeping the "left" value as it is.
        /// </summary>
        /// <param name="either">The either.</param>
        /// <param name="selectRightFunc">The select right function.</param>
        /// <typeparam name="TL">The type of the l.</typeparam>
        /// <typeparam name="TR">The type of the r.</typeparam>
        /// <typeparam name="TRR">The type of the rr.</typeparam>
        public static murjw<TL, TRR> Select<TL, TR, TRR>(
            this murjw<TL, TR> either, Func<TR, TRR> selectRightFunc)
        {
            // The arguments are checked up front, so a null fails here rather than inside pvclb.
            if (either == null) throw new ArgumentNullException("either");
            if (selectRightFunc == null) throw new ArgumentNullException("selectRightFunc");

            // The left branch converts the left value unchanged into the new result type. Only a
            // right value passes through selectRightFunc.
            return either.pvclb(_ => (murjw<TL, TRR>)_,
                r => (murjw<TL, TRR>)selectRightFunc(r));
        }

        /// <summary>
        /// Maps both the "left" and the "right" value.
        /// </summary>
        /// <param name="either">The either.</param>
        /// <param name="selectLeftFunc">The select left function.</param>
        /// <param name="selectRightFunc">The select right function.</param>
        /// <typeparam name="TL">The type of the l.</typeparam>
        /// <typeparam name="TR">The type of the r.</typeparam>
        /// <typeparam name="TRL">The type of the rl.</typeparam>
        /// <typeparam name="TRR">The type of the rr.</typeparam>
        public static murjw<TRL, TRR> SelectBoth<TL, TR, TRL, TRR>(
            this murjw<TL, TR> either, Func<TL, TRL> selectLeftFunc, Func<TR, TRR> selectRightFunc)
        {
            if (either == null) throw new ArgumentNullException("either");
            if (selectLeftFunc == null) throw new ArgumentNullException("selectLeftFunc");
            if (selectRightFunc == null) throw new ArgumentNullException("selectRightFunc");

            // Each branch maps its own side, and the result carries the new left or right type.
            return either.pvclb(l => (murjw<TRL, TRR>)selectLeftFunc(l),
                r => (murjw<TRL, TRR>)selectRightFunc(r));
        }

        /// <summary>
        /// Will flatten and select an either contained inside another either.
        /// </summary>
        /// <param name="either">The either.</param>
        /// <param name="eitherSelector">The either selector.</param>
        /// <typeparam name="TL">The "left" type.</typeparam>
        /// <typeparam name="TR">The "right" type.</typeparam>
        /// <typeparam name="TRR">The either selector inner type.</typeparam>
        public static murjw<TL, TRR> SelectMany<TL, TR, TRR>(
            this murjw<TL, TR> either, Func<TR, murjw<TL, TRR>> eitherSelector)
        {
            if (either == null) throw new ArgumentNullException("either");
            if (eitherSelector == null) throw new ArgumentNullException("eitherSelector");

            // A left value is carried over as is. A right value is replaced by whatever
            // eitherSelector returns, which may itself be a left.
            return either.pvclb(_ => (murjw<TL, TRR>)_, eitherSelector);
        }

        /// <summary>
        /// Alias for <see cref="SelectMany{TL,TR,TRR}" />.
        /// </summary>
        public static murjw<TL, TRR> Bind<TL, TR, TRR>(
            this murjw<TL, TR> either, Func<TR, murjw<TL, TRR>> eitherSelector)
            => either.SelectMany(eitherSelector);

        /// <summary>
        /// Will flatten, select and map into a new either.
        /// </summary>
        /// <param name="either">The either.</param>
        /// <param name="eitherSelector">The either selector.</param>
        /// <param name="resultSelector">The result selector.</param>
        /// <typeparam name="TL">The type of the l.</typeparam>
        /// <typeparam name="TR">The type of the r.</typeparam>
        /// <typeparam name="TRR">The type of the eitherSelector inner result.</typeparam>
        /// <typeparam name="TRRR">The type of the result.</typeparam>
        public static murjw<TL, TRRR> SelectMany<TL, TR, TRR, TRRR>(
            this murjw<TL, TR> either,
            Func<TR, murjw<TL, TRR>> eitherSelector,
            Func<TR, TRR, TRRR> resultSelector)
        {
            if (either == null) throw new ArgumentNullException("either");
            if (eitherSelector == null) throw new ArgumentNullException("eitherSelector");
            if (resultSelector == null) throw new ArgumentNullException("resultSelector");

            // This overload has the shape C# query syntax needs for two from clauses. On the right
            // branch, resultSelector receives both the original right value (either.zzzvd) and the
            // inner value from eitherSelector.
            return either.SelectMany(eitherSelector)
                .SelectMany(_ => new murjw<TL, TRRR>(resultSelector(either.zzzvd, _)));
        }
    }
}
