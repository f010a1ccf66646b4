function [cpk, cp, mu, sigma] = CapabilityCalculationByRow(data, lowLimit, highLimit)
% Process capability of each row of data as one sample; each result is a column, one value a row.
% A missing limit is unbounded, so omitting highLimit checks only the lower limit.
if nargin < 2
    lowLimit = -Inf;
end
if nargin < 3
    highLimit = Inf;
end
% A limit is one value for all rows or one a row, as a row or a column vector.
lowLimit = lowLimit(:);
highLimit = highLimit(:);
mu = mean(data, 2);
sigma = std(data, 0, 2);
cp = (highLimit - lowLimit) ./ (6 * sigma);
cpk = min(mu - lowLimit, highLimit - mu) ./ (3 * sigma);
end
