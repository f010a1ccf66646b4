function [cpk, cp, mu, sigma] = CapabilityCalculation(data, lowLimit, highLimit)
% Process capability of all values of data taken as one sample.
if nargin < 2
    lowLimit = -Inf;
end
if nargin < 3
    highLimit = Inf;
end
[cpk, cp, mu, sigma] = CapabilityCalculationByRow(data(:)', lowLimit, highLimit);
end
